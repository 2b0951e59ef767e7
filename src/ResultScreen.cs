/*
 * Fills the end-of-match screen for the controller's player. Setup runs on every enable and again
 * on each Model.Game message, so the screen follows the latest model. It shows win or lose,
 * nickname, place over total, a medal, lifetime and kills, and skips any widget left unassigned.
 */
using MessageSystem;
using UnityEngine;
using UnityEngine.UI;

public class ResultScreen : MessagingBehaviour {

	public Image Win;
	public Image Lose;
	public Text Nick;
	public Text Place;
	public Text Lifetime;
	public Text Kills;
	public Image Medal;
	public Sprite[] Medals;

	public float DeathTime;

	[Subscribe]
	private void OnGameModelChange(Model.Game game) {
		Setup();
	}

	public override void OnEnable() {
		base.OnEnable();
		Setup();
	}

	public void Setup() {

		// The current time is taken at each Setup, so lifetime is measured up to the latest
		// refresh and not up to the actual death.
		DeathTime = Time.time;

		var player = Controller.Game.Instance.Player();

		if (Win != null) {
			Win.gameObject.SetActive(player.IsAlive());
		}

		if (Lose != null) {
			Lose.gameObject.SetActive(!player.IsAlive());
		}

		if (Nick != null && User.Instance != null) {
			Nick.text = User.Instance.Nickname;
		}

		// A surviving player is always shown first; total falls back to 60 when no game model
		// instance exists.
		var place = player.IsAlive() ? 1 : player.place;
		var total = 60;

		if (Model.Game.instance != null) {
			total = Model.Game.instance.Characters.Count;
		}

		if (Place != null) {
			Place.text = $"{place}/{total}";
		}

		// The medal index is place minus one. With three sprites, place 2 shows Medals[1] in
		// white, while place 5 shows Medals[0] tinted black.
		if (Medal != null && Medals.Length > 0) {
			var medalIndex = place - 1;
			if (medalIndex < Medals.Length) {
				Medal.sprite = Medals[medalIndex];
				Medal.color = Color.white;
			}
			else {
				Medal.sprite = Medals[0];
				Medal.color = Color.black;
			}
		}

		var lifetime = DeathTime - player.birthTime;

		if (Lifetime != null) {
			Lifetime.text = Utils.MinSec(lifetime);
		}

		if (Kills != null) {
			Kills.text = player.killed.ToString();
		}

	}
}

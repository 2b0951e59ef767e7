/*
 * Counts down whole seconds until five seconds after the player's birthTime, then hides the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartTimeout : MonoBehaviour {

	public Text Text;
	
	// Update is called once per frame
	void Update () {

		if (Text != null) {

			var player = Controller.Game.Instance.Player();

			var start = player.birthTime + 5;

			// For example, with birthTime 10 at time 12.3 the timeout is 2.7, shown as "2s".
			var timeout = start - Time.time;

			if (timeout > 0) {
				Text.text = $"{(int) timeout}s";
				Text.gameObject.SetActive(true);
			}
			else {
				Text.gameObject.SetActive(false);
			}
			
		}

	}
}

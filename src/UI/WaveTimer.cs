/*
 * Shows the time left in the current wave as min:sec, turning red at 30 seconds or less. Until the
 * location controller reports a close time, the text is blank and the background clear.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
	public class WaveTimer : MonoBehaviour {

		public Text Text;
		public Image BG;

		private void Update () {

			if (Text == null) return;
			
			var loc = Controller.Game.Instance != null ? Controller.Game.Instance.locationController : null;
			
			if (loc == null || loc.LastCloseTime <= 0) {
				Text.text = string.Empty;
				if (BG != null) BG.color = Color.clear;
				return;
			}
			
			// For example, with waveTime 120 and LastCloseTime 50, at time 100 there are 70 s
			// left, shown white as "1:10".
			var leftTime = Controller.Game.Instance.waveTime - (Time.time - loc.LastCloseTime);
			var str = Utils.MinSec(leftTime);
			
			Text.color = leftTime > 30 ? Color.white : Color.red;
			Text.text = str;
			
			if (BG != null) BG.color = Color.white;

		}

	}
}

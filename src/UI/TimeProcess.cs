/*
 * Counts down Duration seconds from the moment it is enabled, updating remaining-seconds text and
 * the image fill every frame.
 */
using UnityEngine;
using MessageSystem;
using UnityEngine.UI;

namespace UI {
	public class TimeProcess : MonoBehaviour {

		public Text Text;
		public Image Image;
		public float Duration;

		public float StartTime;
		
		private void OnEnable() {
			StartTime = Time.time;
			Set();
		}

		private void Update() {
			Set();
		}

		public void Set() {

			// For example, with Duration 10 and 3.5 s elapsed, progress is 0.35: the text shows
			// "6s" and the fill is 0.35.
			var progress = (Time.time - StartTime) / Duration;

			if (Text) {
				Text.text = (int)(Duration * (1f - progress))+"s";
			}
			
			if (Image) {
				Image.fillAmount = progress;
			}
			
		}
		
	}
}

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

			var progress = (Time.time - StartTime) / Duration;

			if ((bool) Text) {
				Text.text = (int)(Duration * (1f - progress))+"s";
			}
			
			if ((bool) Image) {
				Image.fillAmount = progress;
			}
			
		}
		
	}
}

/*
 * Makes the warning text pulse while the current sector is not Open, and keeps it fully
 * transparent otherwise.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
	public class ZoneWarning : MonoBehaviour {

		public Text Text;

		private void Update() {

			var sector = Controller.Game.Instance.GetCurrentSector();

			var alpha = 0f;

			if (sector.state != Sector.State.Open) {
				// The sine at 5 rad/s maps to an alpha range of 0 to 1.
				alpha = 0.5f + Mathf.Sin(Time.time * 5) / 2;
			}
			
			var c = Text.color;
			c.a = alpha;
			Text.color = c;

		}

	}
}

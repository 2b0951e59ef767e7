/*
 * Scrolls the minimap content so the player's sector sits at a fixed spot, then refreshes the
 * child Map. It runs on enable and when the location changes.
 */
using System;
using MessageSystem;
using Model;
using UnityEngine;
using Sector = Model.Sector;

namespace UI {
	public class MiniMap : MessagingBehaviour {

		public float initialX  = -30;
		public float initialY  = 30;
		public float shiftUnit = 30;
		public RectTransform Viewport;
		public RectTransform Content;

		[Subscribe]
		public void OnGameEvent(Controller.Game.Event e) {
			switch (e) {
				case Controller.Game.Event.LocationChanged:
					Setup();
					break;
				default:
					// Any other Game.Event value reaching this subscriber throws.
					throw new ArgumentOutOfRangeException(nameof(e), e, null);
			}
		}

		public override void OnEnable() {
			base.OnEnable();
			Setup();
		}

		public void Setup() {

			// Nothing happens until a game model exists and has left the Init state.
			if (Controller.Game.Instance.GameModel == null || Controller.Game.Instance.GameModel.State == Game.GameState.Init) {
				return;
			}

			Sector playerSector = Controller.Game.Instance.GameModel.Map.Sectors.Find(s => s.Id() == Controller.Game.Instance.Player().sector );
			
			if (Content != null) {
				// Each sector step moves the content by shiftUnit. With the defaults, sector (2,1)
				// gives (-30-60, 30+30) = (-90, 60).
				Content.anchoredPosition = new Vector2(initialX - playerSector.x * shiftUnit, initialY + playerSector.y * shiftUnit);
			}

			var map = GetComponentInChildren<Map>();
			
			if (map != null) {
				map.Setup();
			}
			
		}
		
	}
}

/*
 * Shows its children only while the player's view is within showDistance. The loot-interface type
 * also requires Battle.ShowLootInterface. Children start hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
	public class PlayerWorldUI : MonoBehaviour {

		public enum Type {
			LocationLink,
			LootInterface
		}

		public Type type;

		public bool active;

		public float showDistance = 10;
		
		// Use this for initialization
		void Start () {
			
			SetActiveForChildren(false);
			
		}

		private void Update () {

			var hideLootInterface = type == Type.LootInterface && !Battle.ShowLootInterface;
			
			
			// Starting at true keeps the children hidden while no location or player view exists.
			var tooFar = true;
			if (View.Location.Instance != null && View.Location.Instance.playerView != null) {
				tooFar = (View.Location.Instance.playerView.transform.position - transform.position).magnitude > showDistance;
			}

			// This flips state only when it disagrees with the desired visibility, so SetActive is
			// not called every frame.
			if (active == (tooFar || hideLootInterface)) {
				SetActiveForChildren(!active);
			}
			
		}

		void SetActiveForChildren(bool isActive) {
			active = isActive;
			foreach (Transform child in transform) {
				child.gameObject.SetActive(isActive);
			}
		}
		
	}
}

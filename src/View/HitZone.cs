/*
 * Tags a hittable part of a character, optionally the head; View.Character.Start fills Character.
 */
using Model;
using UnityEngine;

namespace View {
	public class HitZone : MonoBehaviour {

		public Model.Character Character;

		public bool isHead;

		public RaycastHit2D hit;

	}
}

/*
 * Aims a weapon by z rotation toward a direction or a world point, but only when Rotating is set.
 * It also plays the shoot trigger and sound. Every call stamps LastInput, and after
 * delayBeforeRestoreRotation with no input, Update eases the local rotation back to identity.
 */
using UnityEngine;


namespace View.Avatar {
	public class Weapon : MonoBehaviour {

		public float dumping = 0.1f;
		public float delayBeforeRestoreRotation = 0.2f;
		
		public bool Rotating;
		public Animator Animator;
		public AudioSource Sound;

		private float LastInput;


		public bool IsFlipped;

		public void Shoot() {
			LastInput = Time.time;
			Animator.SetTrigger("Shoot");
			if (Sound != null) {
				Sound.Play();
			}
		}

		public void SetDirection(Vector3 direction) {
			LastInput = Time.time;
			if (Rotating) {
				transform.rotation = Quaternion.Euler(0,0, rotationToDirection(direction));
			}
		}
		
		public void SetPoint(Vector3 point) {
			LastInput = Time.time;
			if (Rotating) {
				transform.rotation = Quaternion.Euler(0,0, rotationToPoint(point));
			}
		}

		public void Update() {

			// For example, with the last input at 3.0 and a 0.2 delay, easing starts once time
			// passes 3.2.
			var backToZero = Time.time > LastInput + delayBeforeRestoreRotation;
			var notZero = transform.localRotation != Quaternion.identity;
			
			if (backToZero && notZero) {
				// Each frame closes the dumping fraction of the remaining angle, so the return is
				// exponential and depends on frame rate.
				transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, dumping);
			}
			
		}

		private float rotationToPoint(Vector3 point) {
			var dir = point - transform.parent.position;
			// z is zeroed so the angle is measured in the 2D plane from the parent's position.
			dir.z = 0;

			return rotationToDirection(dir);
		}
		
		private float rotationToDirection(Vector3 dir) {
			var angle = Vector3.Angle(Vector3.right, dir);
			// Vector3.Angle is unsigned (0..180), so the sign comes from y. Direction (0,-1) gives
			// -90, or 90 when flipped to match a mirrored body.
			return (dir.y > 0 ? angle : -angle) + (IsFlipped ? 180 : 0);
		}
		

	}

}

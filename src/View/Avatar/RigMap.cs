/*
 * Holds inspector links from the head, hand and foot IK targets to their SimpleCCD solvers.
 * WeaponMapper reads it to retarget the head and hand solvers for the active weapon pose.
 */
using UnityEngine;

namespace View.Avatar {
	public class RigMap : MonoBehaviour {

		public Transform HeadTarget;
		public SimpleCCD TargetSolverHead;
		
		public Transform HandTargetLeft;
		public SimpleCCD TargetSolverHandLeft;
		
		public Transform HandTargetRight;
		public SimpleCCD TargetSolverHandRight;
		
		public Transform FootTargetLeft;
		public SimpleCCD TargetSolverFootLeft;
		
		public Transform FootTargetRight;
		public SimpleCCD TargetSolverFootRight;
		
		void Start () {
		}

		void Update () {
		}
	}
}

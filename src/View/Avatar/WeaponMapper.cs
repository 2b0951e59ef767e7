/*
 * Each mapper holds one weapon's head and hand IK targets. Enabling one switches off the sibling
 * mappers, so one pose stays active. It then points the RigMap's head and hand solvers at its own
 * targets. ExecuteInEditMode and the context menu let this also run in the editor.
 */
using System.Linq;
using Model;
using UnityEngine;

namespace View.Avatar {
	
	[ExecuteInEditMode]
	public class WeaponMapper : MonoBehaviour {

		public Model.Weapon.WeaponType type;
		
		public Transform HeadTarget;
		public Transform LeftHandTarget;
		public Transform RightHandTarget;


		
		[ContextMenu("Setup")]
		public void Setup() {

			// The rig is found under the grandparent, so the mapper must sit two levels below the
			// object holding the RigMap; foot solvers are not changed.
			var rig = transform.parent.parent.GetComponentInChildren<RigMap>();
			
			if (!rig) {
				return;
			}

			rig.TargetSolverHead.target = HeadTarget;
			rig.TargetSolverHandLeft.target = LeftHandTarget;
			rig.TargetSolverHandRight.target = RightHandTarget;

		}

		private void OnEnable () {

			var otherMappers = transform.parent
				.GetComponentsInChildren<WeaponMapper>()
				.Where(wm => wm != this);

			foreach (var wm in otherMappers) {
				wm.gameObject.SetActive(false);
			}
			
			Setup();
		}
		
	}
}

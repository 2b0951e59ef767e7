/*
 * Setup activates the WeaponMapper under WeaponsOrigin whose type matches weaponedBy, searching
 * inactive ones too. That mapper's OnEnable then switches off its siblings and re-targets the IK.
 */
using System.Linq;
using Model;
using UnityEngine;

namespace View.Avatar {
	public class Stickman : MonoBehaviour {

		public Model.Weapon.WeaponType weaponedBy;
		public Transform WeaponsOrigin;


		public void Setup() {

			// When no mapper matches, nothing is activated and the current pose stays.
			var found = WeaponsOrigin.GetComponentsInChildren<WeaponMapper>(true).ToList()
					.Find(w => w.type == weaponedBy);

			if (found) {
				found.gameObject.SetActive(true);
			}

		}
		
	}
}

/*
 * Refreshes the weapon HUD from Character messages, but only for the player's character. It sets
 * the icon from the weapon config, shows loaded/stored ammo only for weapons with ammo, and labels
 * the active slot.
 */
using UnityEngine.UI;
using MessageSystem;
using Model;
using UnityEngine;

namespace UI {
	public class PlayerWeapon : MessagingBehaviour {

		public Image sprite;
		public Text text;
		public Text slotName;
		
		[Subscribe]
		public void OnPlayerChange(Character player) {
			if (!player.isPlayer) {
				return;
			}

			var config = Controller.Game.Instance.GetWeaponConfig(player.WeaponType(false));

			if (sprite != null) {
				sprite.sprite = config.icon;
			}

			if (text != null) {
				if (config.hasAmmo) {
					text.gameObject.SetActive(true);
					text.text = $"{player.WeaponAmmoLoaded()} / {player.WeaponAmmoStored()}";
				}
				else {
					text.gameObject.SetActive(false);
				}
			}

			if (slotName != null) {
				// Slot index 0 reads "First slot"; any positive index reads "Second slot".
				slotName.text = player.ActiveWeaponSlot > 0 ? "Second slot": "First slot";
			}
		}

	}
}

/*
 * Mirrors the player's health and medkit stock into a bar and two texts on each Character change
 * message. It also offers a Heal action for UI buttons. HP is treated as a value from 0 to 100.
 */
using System;
using Controller;
using MessageSystem;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Health : MessagingBehaviour
    {
        public Image Bar;
        public Text HP;
        public Text MedkitCount;

        [Subscribe]
        public void OnCharacterChanged(Character character)
        {
            if (!character.isPlayer)
            {
                return;
            }

            var medkit = character.inventory.items.Find(i => i.type == Model.InventoryItem.Type.Medkit);
            // If there is no medkit item, the count shows as 0.
            var medkitCount = medkit != null ? medkit.value: 0;

            if (Bar)
            {
                // For example, an hp of 75 fills the bar to 0.75.
                Bar.fillAmount = character.hp/100f;
            }

            if (HP)
            {
                HP.text = character.hp.ToString();
            }

            if (MedkitCount)
            {
                // The text shows the count over the controller's inventory limit, as in 2/3.
                MedkitCount.text = String.Format("{0}/{1}", medkitCount, 
                    Controller.Game.Instance.GetInventoryLimit(Model.InventoryItem.Type.Medkit).limit);
            }
        }

        public void Heal()
        {
            print("Heal");
            var player = Controller.Game.Instance.Player();
            // Healing is skipped when there is no player or the player is already at 100 hp.
            if (player != null && player.hp < 100)
            {
                player.Heal();
            }
        }
    }
}

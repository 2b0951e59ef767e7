/*
 * A container placed in a sector at a 0–1 position. It owns an Inventory and re-announces changes
 * to that inventory as changes of the box.
 */
using System;
using MessageSystem;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Model
{
    [Serializable]
    public class LootBox : MessagingClass, IInventoryOwner
    {
        public enum Type
        {
            Loot,
            Chest,
            Corpse
        }

        public Inventory inventory;
        public int sector;
        public float position;
        public Type type;

        /// <summary>
        /// Adopts a given inventory, such as a dead character's, and makes itself the owner.
        /// Because IsCharacter is false, PutItem no longer caps the stacks.
        /// </summary>
        public LootBox(Inventory inventory = null)
        {
            this.inventory = inventory ?? new Inventory(this);
            this.inventory.owner = this;
        }
        
        public override string ToString()
        {
            return string.Format("{0}", type);
        }

        public int Sector()
        {
            return sector;
        }

        public float Position()
        {
            return position;
        }
        
        public bool IsCharacter()
        {
            return false;
        }

        [Subscribe]
        public void OnInventoryChanged(Inventory inventory)
        {
            if (inventory == this.inventory)
                MessageSystem.MessageManager.Dispatch(this);
        }
    }
}

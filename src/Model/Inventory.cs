/*
 * Stacks items by kind and weapon type, caps the stacks for character owners and forwards any
 * surplus, and announces each change by dispatching itself.
 */
using System;
using System.Collections.Generic;
using MessageSystem;

namespace Model
{
    [Serializable]
    public class Inventory
    {
        public IInventoryOwner owner;
        public List<InventoryItem> items = new List<InventoryItem>();

        public Inventory(IInventoryOwner _owner)
        {
            owner = _owner;
        }

        public Inventory()
        {

        }

        /// <summary>
        /// Merges into the stack of the same type and weapon type, creating an empty stack if none
        /// exists. For a character owner the stack is cut to InventoryLimit, and the incoming item
        /// object is reused to carry the surplus to otherInventory. With a limit of 90, a stack of
        /// 80 and 30 added, the stack holds 90 and 20 are sent on.
        /// </summary>
        public void PutItem(InventoryItem item, Inventory otherInventory)
        {
            
            var existingItem = items.Find(i => i.type == item.type && i.weaponType == item.weaponType);
            if (existingItem == null)
            {
                existingItem = new InventoryItem(item.type, item.weaponType, 0, true);
                items.Add(existingItem);
            }
            existingItem.value += item.value;
            if (owner.IsCharacter())
            {
                var limit = item.InventoryLimit();
                var surplus = existingItem.value - limit;
                if (surplus > 0)
                {
                    existingItem.value = limit;
                    item.value = surplus;
                    DropItem(item, otherInventory );
                }
            }

            Changed();
        }

        public InventoryItem GetItem(int index)
        {
            if (items.Count <= index || index < 0)
                return null;
            var item = items[index];
            items.RemoveAt(index);
            Changed();
            return item;
        }

        /// <summary>
        /// Only hands the item to otherInventory. This list is left unchanged, and with null the
        /// item goes nowhere.
        /// </summary>
        public void DropItem(InventoryItem item, Inventory otherInventory)
        {
            if (otherInventory != null)
                otherInventory.PutItem(item, null);
            Changed();
        }
        
        void Changed()
        {
             MessageManager.Dispatch(this);
        }
    }
}

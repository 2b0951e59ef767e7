/*
 * Shows one inventory entry as an icon and a count. On click, it asks the linked lootbox to take
 * the item at its index.
 */
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using View;

namespace UI
{
    public class InventoryItem : MonoBehaviour, IPointerClickHandler
    {
        public Image icon;
        public Text text;
        public int index;
        public View.Lootbox lootbox;

        public void SetItem(Model.InventoryItem item)
        {
            icon.sprite = item.Icon();
            // A value of 3 displays as "X 3".
            text.text = "X " + item.value;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (lootbox)
            {
                lootbox.Take(index);
            }
        }
    }
}

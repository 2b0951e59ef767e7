/*
 * Shows one loot box model in the world: it places the view, takes the icon from the first item,
 * and rebuilds a panel of item entries each time the model changes. Take and AutoTake hand one
 * item to the player through PickupItem or AutoPickupItem and then refresh the panel. They destroy
 * the view once a Loot-type box is empty, while chests stay. TakeAll and AutoTakeAll call them for
 * every index.
 */
using System.Collections.Generic;
using Controller;
using Model;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Game = Controller.Game;

namespace View
{
    public class Lootbox : MessageSystem.MessagingBehaviour
    {
        public LootBox lootbox;

        public RectTransform itemsPanel;

        public UI.InventoryItem itemPrefab;

        public SpriteRenderer MainImage;

        public GameObject Window;

        public List<UI.InventoryItem> items;

        public void Init()
        {
            if (lootbox != null)
                OnModelChange(lootbox);
        }

        [MessageSystem.Subscribe]
        public void OnModelChange(LootBox c)
        {
            // Model-change messages for other boxes are ignored.
            if (c != lootbox) return;

            ApplyChanges();
        }

        private void ApplyChanges()
        {
            transform.position = Location.modelPositionToWorld(lootbox.position, lootbox.sector);
            SetupPanel();
        }

        private void SetupPanel()
        {
            if (MainImage != null && lootbox.inventory.items.Count > 0)
            {
                MainImage.sprite = lootbox.inventory.items[0].Icon();
            }

            if (itemsPanel == null) return;

            // Old entries are destroyed before the rebuild, so the panel never shows an item
            // twice.
            items.ForEach(item => Destroy(item.gameObject));
            items.Clear();

            foreach (var item in lootbox.inventory.items)
            {
                var instance = Instantiate(itemPrefab, itemsPanel);
                items.Add(instance);
                instance.lootbox = this;
                // Each entry keeps its inventory index, which Take later uses to fetch the item.
                instance.index = lootbox.inventory.items.IndexOf(item);
                instance.SetItem(item);
            }

            // When the inventory is empty, the window is hidden.
            if (lootbox.inventory.items.Count < 1 && Window != null)
            {
                Window.SetActive(false);
            }
        }

        public void TakeAll()
        {
            // Indices are walked from the last one down, so if taken items leave the inventory,
            // the lower indices still point at the same items.
            for (var i = lootbox.inventory.items.Count - 1; i >= 0; i--) Take(i);
            SetupPanel();
        }
        
        public void AutoTakeAll()
        {
            for (var i = lootbox.inventory.items.Count - 1; i >= 0; i--) AutoTake(i);
            SetupPanel();
        }

        public void Take(int index)
        {
            var item = lootbox.inventory.GetItem(index);
            Game.Instance.playerController.player.PickupItem(item, lootbox.inventory);
            SetupPanel();

            // Only Loot boxes are destroyed when emptied; chests remain in the world.
            if (lootbox.type == LootBox.Type.Loot && lootbox.inventory.items.Count < 1)
                Destroy(gameObject);
        }
        
        public void AutoTake(int index)
        {
            var item = lootbox.inventory.GetItem(index);
            Game.Instance.playerController.player.AutoPickupItem(item, lootbox.inventory);
            if (lootbox.type == LootBox.Type.Loot && lootbox.inventory.items.Count < 1)
            {
                print(string.Format("Destroying lootbox, itemsCount: {0}", lootbox.inventory.items.Count));
                Destroy(gameObject);
            }
            SetupPanel();
        }
    }
}

/*
 * Tracks whether the player is near lootboxes that still hold items, and fires the enter or exit
 * event when that changes. On each location change it finds the player view and all lootboxes in
 * the scene. Every frame it drops destroyed boxes and auto-takes from Loot-type boxes within
 * Distance. It then reports whether any of those boxes still hold items.
 */
using System;
using System.Collections.Generic;
using Controller;
using Model;
using MessageSystem;
using View;
using UnityEngine.Events;
using System.Linq;
using UnityEngine;

namespace UI
{
    public class LootUIWatcher : MessagingBehaviour
    {
        public UnityEvent OnLootEnter;
        public UnityEvent OnLootOut;
        public List<View.Lootbox> LootBoxes;
        public Transform Player;
        public float Distance;
        public bool state;

        private void Start()
        {
            state = false;
            // Start fires OnLootOut once, so listeners begin in the out state.
            OnLootOut.Invoke();
        }

        private void Setup(bool newState)
        {
            // Events fire only on a change of state, not every frame.
            if (newState != state)
            {
                state = newState;
                if (state)
                {
                    OnLootEnter.Invoke();
                }
                else
                {
                    OnLootOut.Invoke();
                }
            }
        }

        [Subscribe]
        public void OnLocationChange(Controller.Game.Event e)
        {
            if (e == Controller.Game.Event.LocationChanged)
            {
                var player = FindObjectsOfType<View.Character>().ToList().Find(c => c.isPlayer);
                Player = player != null ? player.transform : null;
                LootBoxes = FindObjectsOfType<View.Lootbox>().ToList();
            }
        }

        private void Update()
        {
            // With no player or no boxes, the state is forced to out.
            if (Player == null || LootBoxes == null || LootBoxes.Count < 1)
            {
                Setup(false);
                return;
            }
            // Destroyed Unity objects compare equal to null, so this prunes boxes removed since
            // the last scan.
            if (LootBoxes.Any(l => l == null))
            {
                LootBoxes = LootBoxes.Where(l => l != null).ToList();
            }
            var activeBoxes = LootBoxes.Where(lootBox => lootBox.lootbox.type == Model.LootBox.Type.Loot 
            && (lootBox.transform.position - Player.position).magnitude <= Distance).ToList();
            activeBoxes.ForEach(l => l.AutoTakeAll());
            // The check runs after the auto-take, so only items still left count.
            Setup(activeBoxes.Any(l => l.lootbox.inventory.items.Any(i => i.value > 0)));
        }
    }
}

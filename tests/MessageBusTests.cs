/*
 * The message bus (src/MessageSystem) and the Test objects that use it.
 */
using System.IO;
using Assets.Scripts;
using MessageSystem;
using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MessageBusTests
    {
        /// <summary>
        /// Three dispatches of the same event, with the watcher disabled only for the middle one,
        /// must reach the listener twice. Disabling the behaviour has to stop delivery, and
        /// enabling it again has to resume delivery.
        /// </summary>
        [Fact]
        public void EnabledBehaviourGetsMessagesUntilDisabled()
        {
            Host.Load(() => new GameObject("Watcher").AddComponent<PlayerEventWatcher>());
            var watcher = Host.Find<PlayerEventWatcher>();
            var heard = 0;
            watcher.OnEvent.AddListener(() => heard++);

            MessageManager.Dispatch(Controller.Player.Event.SectorDamageReceived);
            watcher.enabled = false;
            MessageManager.Dispatch(Controller.Player.Event.SectorDamageReceived);
            watcher.enabled = true;
            MessageManager.Dispatch(Controller.Player.Event.SectorDamageReceived);

            Assert.Equal(2, heard);
        }

        [Fact]
        public void ClassSubscribesFromConstructionAndObjectsUnsubscribe()
        {
            Host.Fresh();
            // The class-level LootBox subscriber counts the change made by PutItem. After
            // UnsubscribeObject(box), a direct dispatch of the box's inventory must no longer
            // reach it, so the count stays at 1.
            var box = new Model.LootBox();
            var changed = 0;
            MessageManager.Subscribe<Model.LootBox>(b => changed++);

            box.inventory.PutItem(new Model.InventoryItem(Model.InventoryItem.Type.Medkit), null);
            MessageManager.UnsubscribeObject(box);
            MessageManager.Dispatch(box.inventory);

            Assert.Equal(1, changed);
        }

        [Fact]
        public void TestChangedTellsEveryTestObject()
        {
            Host.Load(() =>
            {
                new GameObject("First").AddComponent<Test>();
                new GameObject("Second").AddComponent<Test>();
            });
            // Changed is checked only through what each Test object writes, so Console output is
            // captured here. Both the object that changed and the other one must report the
            // change.
            var output = new StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(output);
            Host.Find<Test>(t => t.name == "First").Changed();
            // The original writer is put back before the asserts, so later output goes to it
            // again.
            System.Console.SetOut(console);

            Assert.Contains("First Knows that object First is changed", output.ToString());
            Assert.Contains("Second Knows that object First is changed", output.ToString());
        }
    }
}

/*
 * Test helpers: each test starts from a fresh engine and message bus, loads its scene through the
 * engine stand-in and runs frames. StartMatch plays the example's "Battle" scene up to the moment
 * the player's location is shown; arrange may change the new match's model before that.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using MessageSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Host
    {
        public static void Fresh()
        {
            Engine.Reset();
            var bus = typeof(MessageManager).GetField("Subscriptions", BindingFlags.NonPublic | BindingFlags.Static);
            ((IDictionary)bus.GetValue(null)).Clear();
            Model.Game.instance = null;
            UI.Battle.ShowLootInterface = true;
        }

        /// <summary>Leaves the player alone in its sector, at the given position.</summary>
        public static void Alone(Model.Game game, float position = 0.5f)
        {
            var player = game.Characters.Find(c => c.isPlayer);
            player.position = position;
            foreach (var c in game.Characters.Where(c => !c.isPlayer && c.sector == player.sector)) c.sector = (player.sector + 1) % 16;
            foreach (var b in game.lootboxes.Where(b => b.sector == player.sector)) b.sector = (player.sector + 1) % 16;
        }

        /// <summary>Moves another character into the player's sector at the given position.</summary>
        public static Model.Character Bring(Model.Game game, float position)
        {
            var player = game.Characters.Find(c => c.isPlayer);
            var other = game.Characters.Find(c => !c.isPlayer && c.sector != player.sector);
            other.sector = player.sector;
            other.position = position;
            return other;
        }

        public static void Load(Action build)
        {
            Fresh();
            Engine.RegisterScene("Test", build);
            SceneManager.LoadScene("Test");
            Engine.Frame(0);
        }

        public static void Run(float seconds, float step = 0.02f)
        {
            for (var frame = 0; frame < Mathf.RoundToInt(seconds / step); frame++) Engine.Frame(step);
        }

        /// <summary>arrange runs once the model is built, at the first LocationChanged, before the
        /// player's location starts loading.</summary>
        public static Model.Character StartMatch(Action<Model.Game> arrange = null)
        {
            Fresh();
            var arranged = false;
            MessageManager.Subscribe<Controller.Game.Event>(e =>
            {
                if (!arranged) arrange?.Invoke(Model.Game.instance);
                arranged = true;
            });
            Example.Scenes.Register();
            SceneManager.LoadScene("Battle");
            Engine.Frame(0);
            Engine.Frame(0.02f);
            while (!View.Location.Instance.loaded) Engine.Frame(0.02f);
            Engine.Frame(0.02f);
            return Controller.Game.Instance.Player();
        }

        public static T Find<T>(Func<T, bool> match = null) where T : Object
        {
            return Object.FindObjectsOfType<T>().First(t => match == null || match(t));
        }
    }
}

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
            var end = Time.time + seconds - step / 2;
            while (Time.time < end) Engine.Frame(step);
        }

        public static Model.Character StartMatch(Action<Model.Game> arrange = null)
        {
            Fresh();
            Example.Scenes.Register();
            SceneManager.LoadScene("Battle");
            Engine.Frame(0);
            Engine.Frame(0.02f);
            arrange?.Invoke(Model.Game.instance);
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

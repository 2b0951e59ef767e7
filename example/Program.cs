/*
 * The start: does the engine's part for one match. It registers the scenes, loads "Battle" and
 * runs frames of 20 ms of game time as fast as it can until the result screen shows, printing
 * the HUD every 10 game seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Program
    {
        static string Hud<T>(Func<T, string> read) where T : Object
        {
            var found = Object.FindObjectsOfType<T>().FirstOrDefault();
            return found ? read(found) : "";
        }

        public static void Main()
        {
            Scenes.Register();
            SceneManager.LoadScene("Battle");
            var nextReport = 10f;
            while (!Engine.QuitRequested && Time.time < 900 && Object.FindObjectsOfType<ResultScreen>().Length == 0)
            {
                Engine.Frame(0.02f);
                if (Time.time < nextReport) continue;
                nextReport += 10;
                Console.WriteLine("{0,4:0}s  hp {1,-3}  weapon {2,-6} ammo {3,-7}  alive {4,-2}  kills {5}  wave {6}",
                    Time.time, Hud<UI.Health>(h => h.HP.text), Hud<UI.PlayerWeapon>(w => w.sprite.sprite ? w.sprite.sprite.name : ""),
                    Hud<UI.PlayerWeapon>(w => w.text.gameObject.activeSelf ? w.text.text : "-"), Hud<UI.AliveCharactersCount>(a => a.Text.text),
                    Hud<KilledCharactersCount>(k => k.Text.text), Hud<UI.WaveTimer>(t => t.Text.text));
            }
            var result = Object.FindObjectsOfType<ResultScreen>().FirstOrDefault();
            if (!result)
            {
                Console.WriteLine("No result after {0:0} s of game time", Time.time);
                return;
            }
            Console.WriteLine("{0}: place {1}, lifetime {2}, kills {3}", result.Win.gameObject.activeSelf ? "Win" : "Lose",
                result.Place.text, result.Lifetime.text, result.Kills.text);
        }
    }
}

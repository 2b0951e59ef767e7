/*
 * Stand-in for the Unity engine: time, coroutine waits, the application, logging, saved
 * preferences, resources, web requests and the attributes that the scripts use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public class YieldInstruction {}

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float until;
    }

    public static class Screen
    {
        /// <summary>Settable by the host, which plays the device.</summary>
        public static int width = 1920, height = 1080;
    }

    public static class Application
    {
        /// <summary>
        /// This returns the entry assembly's version, whereas Unity returns the version set in the
        /// project's player settings.
        /// </summary>
        public static string version { get { return (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version.ToString(); } }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>Kept in PlayerPrefs.json in the working directory, so that a value set in one run
    /// is read in the next.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.json";

        static Dictionary<string, string> Read()
        {
            return System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Read().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Each SetString rereads and rewrites the whole file at once, whereas Unity writes to
            // disk at quit or on PlayerPrefs.Save.
            var values = Read();
            values[key] = value;
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>A Sprite for each file of Resources/&lt;path&gt; under the working directory.</summary>
    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine("Resources", path);
            if (!Directory.Exists(folder)) return new T[0];
            // Only Sprite objects are made, so for a T that is neither Sprite nor a base of it the
            // array is empty, unlike Unity.
            return Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => new Sprite { name = Path.GetFileNameWithoutExtension(f) }).OfType<T>().ToArray();
        }
    }

    /// <summary>An HTTP GET through HttpClient.</summary>
    public class WWW
    {
        static readonly HttpClient Client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url) { request = Client.GetStringAsync(url); }

        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
        public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : request.IsCanceled ? "canceled" : null; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) {} }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute { public ContextMenu(string itemName) {} }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute {}
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute {}
}

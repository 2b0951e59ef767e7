/*
 * Stand-in for the Unity engine: the part that the engine itself runs. This class is the stand-in's
 * own entry point, not an engine API: a host (the example, a test) registers the code that builds
 * each scene, then runs frames with Frame; Reset starts again from an empty scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene, targetScene, keptScene;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Action> sceneOperations = new List<Action>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        const int MaxSerializedDepth = 10;

        /// <summary>Set by Application.Quit; the host ends its loop when it reads true.</summary>
        public static bool QuitRequested;
        public static int FrameCount;

        static Engine() { Reset(); }

        /// <summary>The code that builds the objects of a scene, run each time the scene loads.</summary>
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        /// <summary>Destroys every object and starts again from one empty, active scene.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList().Where(g => g.transform.parent == null)) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); toDestroy.Clear(); sceneOperations.Clear(); builders.Clear(); scenes.Clear();
            keptScene = new SceneData("DontDestroyOnLoad");
            activeScene = new SceneData("Untitled");
            scenes.Add(activeScene);
            targetScene = null;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            FrameCount = 0;
            QuitRequested = false;
        }

        /// <summary>One frame of the given step: Start for new behaviours, Update, the coroutines,
        /// LateUpdate, then the destruction and scene loads that are due.</summary>
        public static void Frame(float step)
        {
            // This frame loop never calls FixedUpdate, unlike Unity, which calls it at its fixed
            // timestep.
            FrameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.started).ToList())
                if (IsLive(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live().Where(b => b.started).ToList()) if (IsLive(b)) Call(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (Ready(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var b in Live().Where(b => b.started).ToList()) if (IsLive(b)) Call(b, "LateUpdate");
            var due = toDestroy.ToList();
            toDestroy.Clear();
            due.ForEach(DestroyNow);
            var operations = sceneOperations.ToList();
            sceneOperations.Clear();
            operations.ForEach(o => o());
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(IsLive);
        }

        static bool IsLive(Behaviour b) { return !b.destroyed && b.enabledValue && b.onEnableCalled && b.gameObject.activeInHierarchy; }

        static void Call(Component c, string name)
        {
            if (!methods.TryGetValue((c.GetType(), name), out var method))
            {
                for (var t = c.GetType(); method == null && t != null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[(c.GetType(), name)] = method;
            }
            try { method?.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void Created(GameObject go)
        {
            objects.Add(go);
            go.ownScene = targetScene ?? activeScene;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                var old = go.transform;
                var rect = (Transform)Activator.CreateInstance(type, true);
                rect.owner = go;
                go.components[go.components.IndexOf(old)] = rect;
                go.transform = rect;
                rect.parentTransform = old.parent;
                if (old.parent != null) old.parent.children[old.parent.children.IndexOf(old)] = rect;
                foreach (Transform child in old) child.SetParent(rect, false);
                rect.localPosition = old.localPosition; rect.localRotation = old.localRotation; rect.localScale = old.localScale;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            InitSerialized(c);
            go.components.Add(c);
            if (building == 0 && go.activeInHierarchy) Wake(c);
            return c;
        }

        /// <summary>Public fields of a list, array, UnityEvent or serializable class type start as
        /// empty instances, as the engine's serializer leaves them; a serializable class instance
        /// gets its own fields filled the same way, down to MaxSerializedDepth levels.</summary>
        static void InitSerialized(object o, int depth = 0)
        {
            foreach (var f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var t = f.FieldType;
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(o) != null || t.IsAbstract) continue;
                if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || typeof(UnityEventBase).IsAssignableFrom(t))
                    f.SetValue(o, Activator.CreateInstance(t));
                else if (depth < MaxSerializedDepth && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string))
                {
                    var value = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                    InitSerialized(value, depth + 1);
                    f.SetValue(o, value);
                }
            }
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            Refresh(c as Behaviour);
        }

        internal static void Refresh(Behaviour b)
        {
            if (b == null || building > 0 || !b.awoken) return;
            var on = b.enabledValue && b.gameObject.activeInHierarchy && !b.destroyed;
            if (on == b.onEnableCalled) return;
            b.onEnableCalled = on;
            // Coroutines stop here even when only the behaviour is disabled, whereas Unity keeps
            // them running until the GameObject is deactivated or the behaviour is destroyed.
            if (!on) StopCoroutines(b as MonoBehaviour);
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (building > 0 || was == go.activeInHierarchy) return;
            foreach (var t in go.transform.SelfAndDescendants())
                foreach (var c in t.gameObject.components.ToList())
                    if (was) Refresh(c as Behaviour); else Wake(c);
        }

        internal static GameObject GameObjectOf(Object o) { return o as GameObject ?? (o as Component)?.gameObject; }

        /// <summary>
        /// A child object keeps its whole root across scene loads here, whereas Unity's
        /// DontDestroyOnLoad works only on root objects and warns for a child.
        /// </summary>
        internal static void KeepOnLoad(GameObject go) { go.transform.root.gameObject.ownScene = keptScene; }

        internal static void ScheduleDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go == null && o is Component c && !(o is Transform))
            {
                if (c is Behaviour b) b.enabled = false;
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go == null) { o.destroyed = true; return; }
            var all = go.transform.SelfAndDescendants().ToList();
            go.SetActive(false);
            foreach (var t in all)
            {
                foreach (var comp in t.gameObject.components.Where(x => x.awoken)) Call(comp, "OnDestroy");
                foreach (var comp in t.gameObject.components) comp.destroyed = true;
                t.gameObject.destroyed = true;
            }
            go.transform.parent?.children.Remove(go.transform);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            building++;
            var source = GameObjectOf(original);
            var copy = CopyObjects(source.transform, parent, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                // Only public, non-readonly fields are copied, including types Unity would not
                // serialize. Private fields marked SerializeField, which Unity's Instantiate
                // copies, keep their initial values, and serializable class instances are shared
                // with the original rather than duplicated.
                foreach (var f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledValue = b.enabledValue;
            }
            if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
            building--;
            if (building == 0) ActivityChanged(copy, false);
            return (T)map[original];
        }

        static GameObject CopyObjects(Transform source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.gameObject.name);
            go.active = source.gameObject.active;
            map[source.gameObject] = go;
            if (source is RectTransform rect) go.AddComponent<RectTransform>().sizeDelta = rect.sizeDelta;
            map[source] = go.transform;
            foreach (var c in source.gameObject.components.Where(x => !(x is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.owner = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = source.localPosition;
            go.transform.localRotation = source.localRotation;
            go.transform.localScale = source.localScale;
            foreach (Transform child in source) CopyObjects(child, go.transform, map);
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value is UnityEventBase e ? e.Copy() : value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (FrameCount <= c.frame) return false;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: return Time.time >= c.until;
                case AsyncOperation a: return a.isDone;
                case WWW w: return w.isDone;
                case Coroutine k: return k.done;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { c.done = true; return; }
            c.frame = FrameCount;
            if (c.routine.Current is WaitForSeconds w) c.until = Time.time + w.seconds;
        }

        internal static AsyncOperation Later(Action operation)
        {
            var done = new AsyncOperation();
            sceneOperations.Add(() => { operation(); done.isDone = true; });
            return done;
        }

        internal static void Load(string name, bool single)
        {
            if (!builders.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            if (single)
            {
                foreach (var s in scenes.ToList()) Unload(s);
            }
            var scene = new SceneData(name);
            scenes.Add(scene);
            if (single) activeScene = scene;
            var previous = targetScene;
            targetScene = scene;
            building++;
            try { build(); }
            finally { building--; targetScene = previous; }
            if (building == 0)
                foreach (var go in objects.Where(g => g.transform.parent == null && g.ownScene == scene).ToList()) ActivityChanged(go, false);
        }

        internal static void Unload(SceneData scene)
        {
            if (scene == null) return;
            foreach (var go in objects.Where(g => g.transform.parent == null && g.ownScene == scene).ToList()) DestroyNow(go);
            scene.loaded = false;
            scenes.Remove(scene);
            if (activeScene == scene) activeScene = scenes.FirstOrDefault() ?? new SceneData("Untitled");
        }
    }
}

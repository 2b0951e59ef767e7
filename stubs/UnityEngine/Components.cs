/*
 * Stand-in for the Unity engine: the built-in components that the scripts use, as plain data
 * (nothing is drawn or heard), the orthographic camera and a 2D raycast against box colliders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object {}

    public class AudioClip : Object {}

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var value) && value; }
        /// <summary>A trigger reads back as true through GetBool, as an unconsumed one does.</summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// isPlaying stays true once Play is called, unlike Unity, where it turns false when the
        /// clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        /// <summary>The stand-in's own record of the clips that PlayOneShot played.</summary>
        public readonly List<AudioClip> playedOneShots = new List<AudioClip>();
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { playedOneShots.Add(clip); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>The first active camera.</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }

        /// <summary>
        /// Every camera is treated as orthographic and unrotated, with p.z added to the camera's z,
        /// whereas Unity uses the camera's real projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Collider2D : Behaviour {}

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>Every active box collider that the ray meets within distance, by the slab method.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            // Only box colliders are tested, and their transform's rotation and scale are ignored,
            // unlike Unity, which casts against every 2D collider shape in its actual pose.
            foreach (var box in Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled))
            {
                var center = (Vector2)box.transform.position + box.offset;
                float near = 0, far = distance;
                if (Slab(origin.x, d.x, center.x, box.size.x / 2, ref near, ref far) && Slab(origin.y, d.y, center.y, box.size.y / 2, ref near, ref far))
                    hits.Add(new RaycastHit2D { collider = box, point = origin + d * near, distance = near });
            }
            return hits.ToArray();
        }

        static bool Slab(float origin, float dir, float center, float half, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-6f) return Math.Abs(origin - center) <= half;
            var t1 = (center - half - origin) / dir;
            var t2 = (center + half - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class LayoutElement : Behaviour
    {
        public int layoutPriority = 1;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();

        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<Delegate>(listeners);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToList()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

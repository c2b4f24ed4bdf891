// Stand-in for the engine's built-in components: sound (each play prints a line), sprites, camera,
// animator, font metrics, canvases, and the trigger physics the scripts need (axis-aligned boxes,
// enter/exit messages between overlapping colliders, each frame).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second unless this is set, whereas the engine takes the length from
        /// the audio data.
        /// </summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        [NonSerialized] float m_Until = -1f;
        [NonSerialized] bool m_Looping;

        public bool isPlaying { get { return m_Looping || Time.time < m_Until; } }
        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            Debug.Log(string.Format("[Sound] {0} plays {1}{2}", gameObject.name, clip.name, loop ? " (loop)" : ""));
            m_Looping = loop;
            // No sound is made: isPlaying is a timer that stays true until delay plus length, for
            // example 0.5 + 1 = 1.5 seconds of game time after the call, or until Stop when
            // looping.
            m_Until = Time.time + delay + clip.length;
        }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Debug.Log(string.Format("[Sound] {0} plays {1}", gameObject.name, oneShot.name));
        }
        public void Stop()
        {
            if (isPlaying && clip != null) Debug.Log(string.Format("[Sound] {0} stops {1}", gameObject.name, clip.name));
            m_Looping = false;
            m_Until = -1f;
        }
        /// <summary>
        /// Pause is the same as Stop here, so there is nothing to resume, unlike the engine, which
        /// keeps the playback position.
        /// </summary>
        public void Pause() { Stop(); }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class Animator : Behaviour
    {
        public void CrossFade(string stateName, float transitionDuration)
        {
            // The call is only logged and no blend or state change happens, unlike the engine's
            // Animator.
            Debug.Log(string.Format("[Animator] {0} plays {1}", gameObject.name, stateName));
        }
    }

    public struct CharacterInfo
    {
        public int advance;
    }

    // Plain metric: a half-width glyph is half the font size, a full-width one the whole size.
    public class Font : Object
    {
        public int fontSize = 14;
        internal static int Advance(char c, int size) { return c < 0x1100 ? size / 2 : size; }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = Advance(ch, size) };
            return true;
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        /// <summary>
        /// Colliders are triggers by default here, whereas the engine's default is false.
        /// </summary>
        public bool isTrigger = true;
        internal virtual Vector2 Size { get { return Vector2.one; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public CapsuleDirection2D direction;
        internal override Vector2 Size { get { return size; } }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public class Collision { public GameObject gameObject; }

    public class Rigidbody : Component { }

    public class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            // The position shifts by the full motion with no collision or sliding, unlike the
            // engine, which stops the controller at colliders.
            if (enabled) transform.position = transform.position + motion;
        }
    }

    // Each frame, every pair of enabled colliders on active objects whose boxes start or stop
    // overlapping gets OnTriggerEnter/Exit sent to the scripts on both objects (2D and 3D apart).
    static class Physics2D
    {
        static HashSet<(Component, Component)> s_Touching = new HashSet<(Component, Component)>();

        static bool Overlap(Component a, Component b)
        {
            (Vector2 ca, Vector2 sa) = Box(a);
            (Vector2 cb, Vector2 sb) = Box(b);
            return Math.Abs(ca.x - cb.x) * 2 < sa.x + sb.x && Math.Abs(ca.y - cb.y) * 2 < sa.y + sb.y;
        }

        static (Vector2, Vector2) Box(Component c)
        {
            Vector2 pos = c.transform.position;
            if (c is Collider2D c2) return (pos + c2.offset, c2.Size);
            BoxCollider box = (BoxCollider)c;
            return (pos + (Vector2)box.center, box.size);
        }

        internal static void Step()
        {
            List<Component> all = Engine.Objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed && ((c is Collider2D || c is BoxCollider) && ((Behaviour)c).enabled)).ToList();
            HashSet<(Component, Component)> now = new HashSet<(Component, Component)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Component a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || (a is Collider2D) != (b is Collider2D)) continue;
                    // A 3D trigger needs a Rigidbody on one of the two objects, as in the engine.
                    if (!(a is Collider2D) && a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            foreach ((Component a, Component b) in now.Where(p => !s_Touching.Contains(p)).ToList())
                Send(a, b, a is Collider2D ? "OnTriggerEnter2D" : "OnTriggerEnter");
            foreach ((Component a, Component b) in s_Touching.Where(p => !now.Contains(p) && all.Contains(p.Item1) && all.Contains(p.Item2)).ToList())
                Send(a, b, a is Collider2D ? "OnTriggerExit2D" : "OnTriggerExit");
            s_Touching = now;
        }

        static void Send(Component a, Component b, string message)
        {
            foreach (MonoBehaviour mb in a.gameObject.m_Components.OfType<MonoBehaviour>().ToList())
                if (!a.m_Destroyed && !b.m_Destroyed) Engine.Call(mb, message, b);
            foreach (MonoBehaviour mb in b.gameObject.m_Components.OfType<MonoBehaviour>().ToList())
                if (!a.m_Destroyed && !b.m_Destroyed) Engine.Call(mb, message, a);
        }
    }

    // Stand-in for the Android device: each activity call prints a line; the activity keeps a
    // clipboard that SetTextClipBoard writes and GetTextClipBoard reads.
    public class AndroidJavaObject : IDisposable
    {
        internal static string Clipboard = "";
        readonly string m_Name;
        public AndroidJavaObject(string className) { m_Name = className; }
        public void Dispose() { }

        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(fieldName); }

        static string Args(object[] args) { return string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.m_Name : a)); }

        public T Call<T>(string methodName, params object[] args)
        {
            // No Java code is reached: the call is only logged and gives default(T), or a new
            // object named after the method when T is AndroidJavaObject.
            Debug.Log(string.Format("[Android] {0}.{1}({2})", m_Name, methodName, Args(args)));
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(methodName) : default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log(string.Format("[Android] {0}.{1}({2})", m_Name, methodName, Args(args)));
            if (methodName == "SetTextClipBoard") Clipboard = (string)args[0];
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Debug.Log(string.Format("[Android] {0}.{1}({2})", m_Name, methodName, Args(args)));
            return methodName == "GetTextClipBoard" ? (T)(object)Clipboard : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Social
    {
        // Until a platform is activated, nobody is signed in.
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new NoPlatform();
        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

        class NoPlatform : SocialPlatforms.ISocialPlatform, SocialPlatforms.ILocalUser
        {
            public SocialPlatforms.ILocalUser localUser { get { return this; } }
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

// Stand-in for the Unity engine (not the engine itself): the object model, the script lifecycle,
// coroutines, Invoke, deferred Destroy, Instantiate and the frame loop that the game scripts need.
// The start (player/) builds the scenes and drives Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("player")]
[assembly: InternalsVisibleTo("tests")]

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && this == null); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { Engine.Destroy(o); }
        public static void DestroyObject(Object o) { Engine.Destroy(o); }
        public static void DontDestroyOnLoad(Object o) { Engine.Keep(o); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_Kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.AddRaw(this, typeof(RectTransform));
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return !m_Destroyed && m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
        public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) return t;
            return default(T);
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Engine.Subtree(this).Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.m_Components.Where(c => !c.m_Destroyed).OfType<T>()).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null here, unlike the engine, which throws.
            return Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { Engine.SetEnabled(this, value); } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_OnEnabled, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        // World position is the parent's position plus the local one (no rotation or scale).
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        /// <summary>
        /// World rotation is just the local one; the parent's rotation is not combined as it is in
        /// the engine.
        /// </summary>
        public Quaternion rotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Engine.SetParent(this, p);
            // Only the world position is kept when reparenting, whereas the engine also keeps
            // world rotation and scale.
            if (worldPositionStays) position = world;
        }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int i) { return m_Children[i]; }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }
    }

    // Every object carries a RectTransform, so UI code finds one on any object.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            // Anchored position is simply the local x and y, with no anchors or pivot as in the
            // engine.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal Engine.Routine m_Routine;
    }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSecondsRealtime(float seconds) { m_Seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool m_Done;
        public bool isDone { get { return m_Done; } }
    }

    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour Owner;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public float ResumeAt;
            public int Frame;
            public bool Done;
        }
        class PendingInvoke { public MonoBehaviour Target; public string Method; public float At; }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static List<GameObject> s_LoadList;
        static int s_Suppress;
        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        static readonly List<Object> s_ToDestroy = new List<Object>();
        static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_SceneToLoad = -1;
        internal static bool Paused;

        internal static IEnumerable<GameObject> Objects { get { return s_Objects.ToList(); } }
        static bool Suppressed { get { return s_LoadList != null || s_Suppress > 0; } }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            if (s_LoadList != null) s_LoadList.Add(go);
        }

        internal static Component AddRaw(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = AddRaw(go, type);
            if (c is MonoBehaviour mb && !Suppressed && go.activeInHierarchy) Wake(mb);
            return c;
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.gameObject); foreach (Transform c in t.m_Children.ToList()) Walk(c); }
            Walk(root.transform);
            return list;
        }

        // Scene building: objects made between BeginLoad and EndLoad wake, in creation order, at EndLoad.
        internal static void RegisterScene(int index, Action build) { s_Scenes[index] = build; }
        internal static void BeginLoad() { s_LoadList = new List<GameObject>(); }
        internal static void EndLoad()
        {
            List<GameObject> loaded = s_LoadList;
            s_LoadList = null;
            foreach (GameObject go in loaded) Refresh(go);
        }
        internal static void LoadScene(int index) { BeginLoad(); s_Scenes[index](); EndLoad(); }
        internal static void RequestScene(int index) { s_SceneToLoad = index; }

        static void Refresh(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToList())
            {
                if (!(c is MonoBehaviour mb) || c.m_Destroyed) continue;
                if (go.activeInHierarchy) Wake(mb); else Sleep(mb, true);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && mb.gameObject.activeInHierarchy && !mb.m_Destroyed)
            {
                mb.m_OnEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb, bool stopRoutines)
        {
            if (stopRoutines) StopCoroutines(mb);
            if (mb.m_OnEnabled)
            {
                mb.m_OnEnabled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            go.m_ActiveSelf = value;
            if (Suppressed) return;
            foreach (GameObject g in Subtree(go)) Refresh(g);
        }

        internal static void SetParent(Transform t, Transform p)
        {
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = p;
            if (p != null) p.m_Children.Add(t);
            if (Suppressed) return;
            foreach (GameObject g in Subtree(t.gameObject)) Refresh(g);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value) return;
            b.m_Enabled = value;
            if (b is MonoBehaviour mb && !Suppressed && mb.gameObject.activeInHierarchy)
            {
                if (value) Wake(mb); else Sleep(mb, false);
            }
        }

        internal static void Keep(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null) return;
            Transform t = go.transform;
            while (t.m_Parent != null) t = t.m_Parent;
            t.gameObject.m_Kept = true;
        }

        internal static void Destroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !o.m_Destroyed && !s_ToDestroy.Contains(o)) s_ToDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is Component comp)
            {
                KillComponent(comp);
                comp.gameObject.m_Components.Remove(comp);
                return;
            }
            GameObject root = (GameObject)o;
            List<GameObject> all = Subtree(root);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToList()) KillComponent(c);
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
                s_Objects.Remove(g);
            }
            Transform t = root.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
        }

        static void KillComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Sleep(mb, true);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                s_Invokes.RemoveAll(i => i.Target == mb);
            }
            if (c is AudioSource a) a.Stop();
            c.m_Destroyed = true;
        }

        // Deep copy of the hierarchy; references inside it are pointed at the copy.
        internal static Object Instantiate(Object original)
        {
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> sources = Subtree(srcRoot);
            List<GameObject> clones = new List<GameObject>();
            s_Suppress++;
            try
            {
                foreach (GameObject src in sources)
                {
                    GameObject copy = new GameObject(src.name);
                    copy.tag = src.tag;
                    copy.layer = src.layer;
                    copy.m_ActiveSelf = src.m_ActiveSelf;
                    map[src] = copy;
                    map[src.transform] = copy.transform;
                    foreach (Component c in src.m_Components.Skip(1))
                        if (!c.m_Destroyed) map[c] = AddRaw(copy, c.GetType());
                    clones.Add(copy);
                }
                foreach (GameObject src in sources.Skip(1))
                    SetParent(((GameObject)map[src]).transform, (Transform)map[src.transform.m_Parent]);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                clones[0].name = srcRoot.name + "(Clone)";
            }
            finally { s_Suppress--; }
            if (!Suppressed)
                foreach (GameObject g in clones) Refresh(g);
            return map[original];
        }

        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Events.UnityEventBase ev) return ev.Copy();
            if (v is Array arr)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Other values, including instances of serializable classes, are shared with the
            // original, whereas the engine gives each copy its own serialized instances.
            return v;
        }

        static MethodInfo Find(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                s_Methods[(type, name)] = m;
            }
            return m;
        }

        // Calls a script message by name, as the engine does, and hands back what it returned; an
        // exception is logged and the loop goes on.
        internal static object Call(Component target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name);
            // A missing method is skipped silently, so an Invoke that names one does nothing,
            // where the engine logs an error.
            if (m == null) return null;
            try
            {
                object[] pass = m.GetParameters().Length == 0 ? null : args;
                return m.Invoke(target, pass);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void SendToAll(string name, params object[] args)
        {
            foreach (GameObject go in Objects)
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToList()) Call(mb, name, args);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            // The routine starts even when the owner's object is inactive, where the engine
            // refuses and logs an error.
            Routine r = new Routine { Owner = owner };
            r.Stack.Push(e);
            Step(r);
            if (!r.Done) s_Routines.Add(r);
            return new Coroutine { m_Routine = r };
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in s_Routines) if (r.Owner == (object)owner) r.Done = true;
        }

        static void Step(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); r.Done = true; return; }
                if (!moved)
                {
                    r.Stack.Pop();
                    if (r.Stack.Count == 0) { r.Done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { r.Stack.Push(nested); continue; }
                r.Wait = y;
                r.Frame = Time.frameCount;
                if (y is WaitForSeconds ws) r.ResumeAt = Time.time + ws.m_Seconds;
                if (y is WaitForSecondsRealtime wr) r.ResumeAt = Time.realtimeSinceStartup + wr.m_Seconds;
                return;
            }
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            object w = r.Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= r.ResumeAt;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= r.ResumeAt;
            if (w is Coroutine c) return c.m_Routine.Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            return Time.frameCount > r.Frame;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine r in s_Routines.ToList())
            {
                if (r.Done) continue;
                if (r.Owner.m_Destroyed) { r.Done = true; continue; }
                if (Ready(r, endOfFrame)) Step(r);
            }
            s_Routines.RemoveAll(r => r.Done);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            s_Invokes.Add(new PendingInvoke { Target = target, Method = method, At = Time.time + time });
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (GameObject go in s_Objects.ToList())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToList())
                    if (c is MonoBehaviour mb && mb.m_OnEnabled && !mb.m_Destroyed) action(mb);
            }
        }

        // One frame: physics triggers, Start, Update, Invokes, coroutines, LateUpdate, end-of-frame work.
        internal static void Frame(float realDelta)
        {
            if (Paused) return;
            Time.Advance(realDelta);
            Input.BeginFrame();
            // Triggers are checked once per frame and before Start, while the engine runs Start
            // first and steps physics on its fixed timestep; FixedUpdate is never sent.
            Physics2D.Step();
            ForEachBehaviour(mb => { if (!mb.m_Started) { mb.m_Started = true; Call(mb, "Start"); } });
            ForEachBehaviour(mb => { if (mb.m_Started) Call(mb, "Update"); });
            foreach (PendingInvoke inv in s_Invokes.Where(i => Time.time >= i.At).ToList())
            {
                s_Invokes.Remove(inv);
                if (!inv.Target.m_Destroyed) Call(inv.Target, inv.Method);
            }
            RunRoutines(false);
            ForEachBehaviour(mb => { if (mb.m_Started) Call(mb, "LateUpdate"); });
            RunRoutines(true);
            while (s_ToDestroy.Count > 0)
            {
                Object o = s_ToDestroy[0];
                s_ToDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (s_SceneToLoad >= 0)
            {
                int index = s_SceneToLoad;
                s_SceneToLoad = -1;
                foreach (GameObject go in s_Objects.Where(g => g.transform.m_Parent == null && !g.m_Kept).ToList()) DestroyNow(go);
                LoadScene(index);
            }
        }
    }
}

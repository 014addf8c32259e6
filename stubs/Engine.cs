// Stand-in for the Unity engine's object model: Object, GameObject, components, transforms,
// MonoBehaviour with its messages and coroutines, Instantiate, Destroy and DontDestroyOnLoad.
// No renderer and no physics: only what the game's scripts rely on, and the Host that runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private static readonly Dictionary<int, Object> byId = new Dictionary<int, Object>();

        private readonly int id;
        private string objectName;
        internal bool destroyed;

        public Object()
        {
            id = ++nextId;
            byId[id] = this;
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => id;

        internal static Object FindById(int id) => byId.TryGetValue(id, out var o) && !o.destroyed ? o : null;

        internal void Forget()
        {
            destroyed = true;
            byId.Remove(id);
        }

        public override string ToString() => name + " (" + GetType().Name + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original is Component c ? c.gameObject : original as GameObject;
            // Only a GameObject or a component is accepted in this stub; Unity's Instantiate also
            // clones other objects, such as a ScriptableObject, which throws here.
            if (source == null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = Host.Clone(source, parent);
            return (T)map[original];
        }

        public static void Destroy(Object obj) => Host.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            // This stub climbs from a child to its root and keeps the whole root, where Unity acts
            // only on root objects and logs a warning for a child.
            var go = target is Component c ? c.gameObject : target as GameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.keep = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unity calls Awake and OnEnable on a new ScriptableObject, but this stub only constructs
        /// it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool keep;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, where Unity starts an object with a
            // plain Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Host.Register(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            // Only turning an object on reaches its scripts here; turning it off sends no
            // OnDisable, which Unity sends to the enabled scripts that stop being active.
            activeSelf = value;
            if (!was && activeInHierarchy) Host.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Host.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent(typeof(T));
            if (own != null) return (T)(object)own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Calls the named method, whatever its access, on every script of this object.</summary>
        public void SendMessage(string methodName)
        {
            // A method name that no script defines is ignored here, while Unity by default logs an
            // error for a message that has no receiver.
            foreach (var c in components.ToList())
                if (c is MonoBehaviour mb) Host.Call(mb, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: changing it calls neither OnEnable nor OnDisable, which
        /// Unity's enabled property does.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Local positions are summed up the parent chain, ignoring localScale and rotation,
            // which Unity applies when it works out a world position.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
        }
    }

    /// <summary>No layout engine: the anchored position is the stored local position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal double resumeAt;
        internal int frameYielded;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step every frame here, where Unity gives the measured length of the last frame.
        /// </summary>
        public static float deltaTime => Host.Step;
    }

    /// <summary>
    /// The engine's side, driven by the example: scenes in build order, the frame loop with Start,
    /// Update and coroutines, end-of-frame destruction and scene loads, prefabs and assets.
    /// </summary>
    public static class Host
    {
        public static float Step = 0.02f;
        public static bool QuitRequested { get; internal set; }
        public static string SceneName { get; private set; }
        public static IReadOnlyList<GameObject> Objects => live;
        public static readonly List<Object> Assets = new List<Object>();

        internal static double Now;
        internal static int FrameCount;
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        private static readonly List<GameObject> live = new List<GameObject>();
        private static readonly List<GameObject> toAwake = new List<GameObject>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static bool building;
        private static bool makingPrefab;
        private static int pendingScene = -1;
        private static AsyncOperation pendingOp;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Objects made inside build are a prefab: they never wake or update, only their copies do.</summary>
        public static T Prefab<T>(Func<T> build)
        {
            var outer = makingPrefab;
            makingPrefab = true;
            try { return build(); }
            finally { makingPrefab = outer; }
        }

        public static void Press(string button) => pressed.Add(button);

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / Step);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// LateUpdate is never called in this stub's frame, though Unity calls it after every
        /// Update, and no FixedUpdate runs either.
        /// </summary>
        public static void Frame()
        {
            Now += Step;
            FrameCount++;
            foreach (var mb in Behaviours())
            {
                // Start runs here even for a script whose enabled is false; Unity holds Start back
                // until the script is enabled.
                if (mb.started || !mb.awoken) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            EventSystems.EventSystem.SubmitPressed();
            foreach (var mb in Behaviours())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (var c in coroutines.ToList())
            {
                // A coroutine stops here only when its owner is destroyed or it is stopped; Unity
                // also stops it when the owner's object is deactivated.
                if (c.done || c.owner.destroyed) continue;
                bool ready = c.waitingOn switch
                {
                    WaitForSeconds _ => Now >= c.resumeAt - 1e-6,
                    AsyncOperation op => op.isDone,
                    Coroutine inner => inner.done,
                    _ => FrameCount > c.frameYielded
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            EndOfFrame();
            pressed.Clear();
        }

        /// <summary>Loads a scene at once, as the engine does with the first scene.</summary>
        public static void LoadNow(string name)
        {
            pendingScene = SceneIndex(name);
            EndOfFrame();
        }

        internal static void RequestLoad(int index, AsyncOperation op)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene " + index + " is not in the build");
            pendingScene = index;
            pendingOp = op;
        }

        private static void EndOfFrame()
        {
            DestroyPending();
            if (pendingScene < 0) return;
            int index = pendingScene;
            var op = pendingOp;
            pendingScene = -1;
            pendingOp = null;
            foreach (var go in live.ToList())
                if (go.transform.parent == null && !go.keep) DestroyNow(go);
            SceneName = scenes[index].name;
            Console.WriteLine("[scene] " + SceneName);
            toAwake.Clear();
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (var go in toAwake.ToList())
                if (go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) Enable(mb);
            toAwake.Clear();
            if (op != null) op.isDone = true;
            DestroyPending();
        }

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            live.ToList().Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>().ToList());

        internal static void Register(GameObject go)
        {
            if (makingPrefab)
            {
                go.isPrefab = true;
                return;
            }
            live.Add(go);
            if (building) toAwake.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !building && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy) Enable(mb);
        }

        /// <summary>Awake the first time, then OnEnable if the script is enabled.</summary>
        private static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled) Call(mb, "OnEnable");
        }

        /// <summary>An object that becomes active: its scripts and those of its active children.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.isPrefab || building || go.destroyed) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Enable(mb);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Call(MonoBehaviour mb, string method)
        {
            var key = (mb.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        public static void Report(Exception e) => Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.waitingOn = c.routine.Current;
            c.frameYielded = FrameCount;
            if (c.waitingOn is WaitForSeconds w) c.resumeAt = Now + w.seconds;
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        private static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                var obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !(c is Transform))
                {
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                    c.gameObject.components.Remove(c);
                    c.Forget();
                }
                else obj.Forget();
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            // No OnDisable comes before OnDestroy here, unlike Unity, which disables a script
            // before destroying it.
            foreach (var mb in go.components.OfType<MonoBehaviour>())
                if (mb.awoken) Call(mb, "OnDestroy");
            go.transform.SetParent(null, false);
            foreach (var c in go.components) c.Forget();
            go.Forget();
            live.Remove(go);
        }

        /// <summary>
        /// Copies a hierarchy: every object and component, with references inside it pointed at the
        /// copies and serialized values copied. Returns the map from originals to copies.
        /// </summary>
        internal static Dictionary<Object, Object> Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyObjects(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy) Activate(copy);
            return map;
        }

        private static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
        {
            var saved = building;
            building = false;
            var go = new GameObject(original.name);
            building = saved;
            if (!original.activeSelf) go.SetActive(false);
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localScale = original.transform.localScale;
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in original.transform.children)
                CopyObjects(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        private static readonly object Skip = new object();

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                var v = CopyValue(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // A UnityEvent is replaced by a new empty one here, so no listener carries over to the
            // copy; Unity's Instantiate copies an event's persistent listeners.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t);
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) r.Add(CopyValue(x, map));
                return r;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return Skip;
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}

// Stand-in for the game engine (Unity): objects, components, hierarchy and their lifecycle.
// Written from the calls made in src/; no engine runs here, the Host plays its part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the name alone, while Unity's ToString adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Deferred to the end of the frame, as the engine does.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = Engine.Clone(source, parent);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.objects.ToList())
            {
                if (go.prefab || go.destroyed || !go.activeInHierarchy) continue;
                var c = go.components.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed);
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefab, keep;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            prefab = Engine.prefabDepth > 0;
            // Every GameObject gets a RectTransform here, while a new GameObject in Unity has a
            // plain Transform.
            transform = new RectTransform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        void Attach(Component c)
        {
            c.gameObject = this;
            // The component keeps its own copy of the name, so renaming the GameObject later
            // leaves it behind, unlike Unity, where a component's name is its GameObject's name.
            c.name = name;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb) Engine.Awaken(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        /// <summary>
        /// Searches inactive children too, while Unity's GetComponentInChildren without
        /// includeInactive skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        /// <summary>
        /// Matches the name only; a name containing '/' is not read as a path through the hierarchy
        /// here, as Unity's Find does.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(o => !o.prefab && !o.destroyed && o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour m) Engine.Refresh(m);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Runs to the first yield even when the owner's GameObject is inactive, where Unity
            // logs an error and starts nothing; the next Frame then drops it.
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.Step(co, true);
            return co;
        }

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });

        public void CancelInvoke(string methodName) =>
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal int frame;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Adds parent offsets only and ignores localScale, which Unity also applies (with
            // rotation) to a child's position.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        /// <summary>
        /// worldPositionStays is ignored: localPosition is kept, so the world position follows the
        /// new parent, as Unity's SetParent(p, false) would do; nor are OnEnable and OnDisable
        /// called when the move changes activeInHierarchy, as Unity does.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }

        internal void Detach() => _parent?.children.Remove(this);

        /// <summary>Finds a descendant by a "a/b/c" path of names.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part && !c.gameObject.destroyed);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => children.Where(c => !c.gameObject.destroyed).ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax = Vector2.one;
    }

    public class ScriptableObject : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>Plays no sound: tracks what plays, for how long, and at what volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Pause, even with no clip or after a clip without loop would
        /// have ended, while in Unity it turns false when playback stops.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
    }

    /// <summary>
    /// The frame loop and lifecycle that the engine runs. The host drives it through Frame.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static int prefabDepth, loading, frameCount;
        static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Work of the other stand-ins (tweens, network messages, players) run each frame.</summary>
        public static readonly List<Action> FrameHooks = new List<Action>();
        /// <summary>Called when the engine state is reset, so stand-ins can clear theirs.</summary>
        public static readonly List<Action> ResetHooks = new List<Action>();
        /// <summary>Exceptions that the engine caught and logged from the scripts.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float due; }

        /// <summary>Objects made inside are prefabs: out of the scene, never awoken.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            prefabDepth++;
            try { return build(); } finally { prefabDepth--; }
        }

        /// <summary>Builds a scene: Awake and OnEnable wait until all its objects and fields are set.</summary>
        public static void Build(Action build)
        {
            loading++;
            try { build(); } finally { EndLoading(); }
        }

        static void EndLoading()
        {
            if (--loading > 0) return;
            while (pending.Count > 0)
            {
                var list = pending.ToList();
                pending.Clear();
                foreach (var mb in list) Awaken(mb);
            }
        }

        internal static bool IsLive(MonoBehaviour mb) =>
            !mb.destroyed && !mb.gameObject.prefab && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static List<MonoBehaviour> Behaviours(GameObject root)
        {
            var list = new List<MonoBehaviour>();
            void Walk(Transform t)
            {
                list.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
                foreach (Transform c in t) Walk(c);
            }
            Walk(root.transform);
            return list;
        }

        /// <summary>OnDisable for behaviours that stopped being active, Awake and OnEnable for those that started.</summary>
        internal static void Refresh(GameObject root)
        {
            foreach (var mb in Behaviours(root)) Refresh(mb);
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.enabledState && !IsLive(mb)) Call(mb, "OnDisable");
            else if (!mb.enabledState && IsLive(mb)) Awaken(mb);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.gameObject.prefab || !mb.gameObject.activeInHierarchy) return;
            if (loading > 0) { pending.Add(mb); return; }
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (IsLive(mb) && !mb.enabledState) { mb.enabledState = true; Call(mb, "OnEnable"); }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            if (name == "OnDisable") mb.enabledState = false;
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                m.Invoke(mb, ps.Length == 0 ? null : ps.Length == args.Length ? args : new object[ps.Length]);
            }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        public static void Log(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        /// <summary>Calls a method by name on every active MonoBehaviour, as the engine's messages do.</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var mb in Live()) Call(mb, name, args);
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(o => !o.prefab).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(IsLive).ToList();

        /// <summary>One frame: time and keys, Start, Update, coroutines, invokes, hooks, LateUpdate, then destroys and loads.</summary>
        public static void Frame(float deltaTime, IEnumerable<KeyCode> keysDown = null, IEnumerable<KeyCode> keysHeld = null)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.Set(keysDown, keysHeld);
            foreach (var mb in Live().Where(m => !m.started)) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in Live().Where(m => m.started)) Call(mb, "Update");
            foreach (var co in coroutines.ToList()) Step(co);
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (IsLive(inv.owner)) Call(inv.owner, inv.method);
            }
            foreach (var hook in FrameHooks.ToList())
            {
                try { hook(); } catch (Exception e) { Log(e); }
            }
            foreach (var mb in Live().Where(m => m.started)) Call(mb, "LateUpdate");
            Input.Set(null, keysHeld);
            EndOfFrame();
        }

        /// <summary>Runs a coroutine on to its next yield: at once when started, then a frame later for null
        /// and once done for an AsyncOperation or a web request.</summary>
        internal static void Step(Coroutine co, bool first = false)
        {
            if (!first)
            {
                if (!coroutines.Contains(co)) return;
                // The coroutine is dropped when its owner is merely disabled, while Unity stops
                // coroutines only when the GameObject is deactivated or the behaviour destroyed.
                if (!IsLive(co.owner)) { coroutines.Remove(co); return; }
                if (co.frame == frameCount) return;
                if (co.waiting is AsyncOperation op && !op.isDone) return;
                if (co.waiting is CustomYieldInstruction y && y.keepWaiting) return;
            }
            co.frame = frameCount;
            try
            {
                if (co.routine.MoveNext()) co.waiting = co.routine.Current;
                else coroutines.Remove(co);
            }
            catch (Exception e) { coroutines.Remove(co); Log(e); }
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            SceneManagement.SceneManager.EndOfFrame();
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                if (go.destroyed) return;
                foreach (var mb in Behaviours(go).Where(m => m.enabledState)) Call(mb, "OnDisable");
                DestroyTree(go.transform);
                go.transform.Detach();
            }
            else if (o is Component c && !c.destroyed)
            {
                if (c is MonoBehaviour mb)
                {
                    if (IsLive(mb) && mb.enabledState) Call(mb, "OnDisable");
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyTree(Transform t)
        {
            foreach (Transform child in t) DestroyTree(child);
            var go = t.gameObject;
            foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList()) Call(mb, "OnDestroy");
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
            coroutines.RemoveAll(co => co.owner.gameObject == go);
            invokes.RemoveAll(i => i.owner.gameObject == go);
        }

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in objects.Where(o => !o.prefab && o.transform.parent == null && !o.keep).ToList())
                DestroyNow(go);
        }

        /// <summary>Clears all engine state between tests.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); pending.Clear(); Errors.Clear();
            loading = prefabDepth = 0;
            Time.time = 0;
            Application.quitRequested = false;
            Input.Set(null, null);
            Resources.Clear();
            SceneManagement.SceneManager.Clear();
            foreach (var hook in ResetHooks.ToList()) hook();
        }

        /// <summary>Instantiate: each component made through its constructor, serialized fields copied deep,
        /// references into the copied hierarchy pointed at the copies.</summary>
        internal static Dictionary<object, object> Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            loading++;
            try
            {
                GameObject Copy(GameObject src, Transform p)
                {
                    // The copy keeps the source's name, while Unity's Instantiate adds "(Clone)"
                    // to the root copy's name.
                    var dst = new GameObject(src.name) { active = src.active };
                    map[src] = dst;
                    map[src.transform] = dst.transform;
                    pairs.Add((src.transform, dst.transform));
                    dst.transform.SetParent(p);
                    foreach (var c in src.components.Where(c => !(c is Transform)))
                    {
                        var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                        copy.gameObject = dst;
                        copy.name = dst.name;
                        dst.components.Add(copy);
                        map[c] = copy;
                        pairs.Add((c, copy));
                    }
                    foreach (Transform child in src.transform) Copy(child.gameObject, dst.transform);
                    return dst;
                }
                Copy(source, parent);
                foreach (var (from, to) in pairs) Serializer.CopyFields(from, to, map);
                foreach (var (_, to) in pairs) if (to is MonoBehaviour mb) Awaken(mb);
            }
            finally { EndLoading(); }
            return map;
        }
    }
}

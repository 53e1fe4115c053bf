// Stand-in for the Unity engine's scene graph and frame loop (UnityEngine.Object, GameObject,
// Transform, Component, MonoBehaviour, coroutines and the host calls that run frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject or a Component can be cloned here, while Unity also copies other
        /// Objects. The whole tree is built first, so cross-references can be remapped. Awake then
        /// runs on its active part before the mapped counterpart of original is returned.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map);
            clone.name = source.name + "(Clone)";
            if (parent != null) clone.transform.parent = parent;
            clone.AwakeTree();
            return (T)map[original];
        }

        /// <summary>Takes effect at the end of the frame; null does nothing.</summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            Host.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        /// <summary>
        /// This gives only the name, while Unity's ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool template, keep, active = true;
        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object", params Type[] types) : this(name, false)
        {
            foreach (Type t in types) AddComponent(t);
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            this.template = template;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!template) Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            // Only Awake runs on activation in this stub: no OnEnable or OnDisable is called here,
            // while Unity calls them.
            if (value) AwakeTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Awake runs at once on an active object, as in Unity, but no OnEnable follows it.
            // While Host.Build is under way, Awake is left for Build to run once all fields are
            // set.
            if (Host.building == 0 && activeInHierarchy && !template) c.RunAwake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>Calls the method of that name, of any visibility, on each component.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = Host.Method(c.GetType(), methodName, value == null ? -1 : 1);
                if (m == null || c.destroyed) continue;
                found = true;
                Host.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>An active object by name, or by path from a root when the name holds '/'.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[0] || (parts.Length > 1 && go.transform.parent != null)) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.objects.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);

        internal void AwakeTree()
        {
            if (!activeInHierarchy || template) return;
            foreach (Component c in components.ToArray()) c.RunAwake();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeTree();
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name, false) { active = active, tag = tag };
            map[this] = clone;
            map[transform] = clone.transform;
            clone.transform.position = transform.position;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = clone;
                clone.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children) child.gameObject.CloneTree(map).transform.parent = clone.transform;
            foreach (Component c in components.Where(c => !(c is Transform)))
                Host.CopyFields(c, (Component)map[c], map);
            return clone;
        }

        internal void Kill()
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            transform.parent = null;
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void RunAwake()
        {
            if (awoken || destroyed) return;
            awoken = true;
            Host.Call(this, "Awake");
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        /// <summary>
        /// The position is stored per object with no link to the parent, so moving a parent leaves
        /// its children's positions unchanged. In Unity, world position follows the parent.
        /// </summary>
        public Vector3 position { get; set; }

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>A child by name or by path "a/b", active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Min(Math.Max(index, 0), _parent.children.Count), this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object wait;
        internal float until;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Unity refuses with an error when the object is inactive, but the stub starts the
        /// coroutine regardless. It runs to its first yield now, and Host.Frame resumes it on later
        /// frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Host.Step(co);
            if (!co.done) Host.coroutines.Add(co);
            return co;
        }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal int scene;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>
    /// The host's side of the engine (stand-in only): scenes, frames, taps and the reset for tests.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<(int frame, string obj, string method, string arg)> messages = new List<(int, string, string, string)>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        internal static int building;
        static float fixedClock;
        public static int frameCount { get; private set; }

        public static void RegisterScene(int index, Action builder) => scenes[index] = builder;

        /// <summary>Builds objects as a scene does: every Awake runs once all fields are set.</summary>
        public static void Build(Action builder)
        {
            int first = objects.Count;
            building++;
            try { builder(); }
            finally { building--; }
            foreach (GameObject go in objects.Skip(first).ToArray()) go.AwakeTree();
        }

        /// <summary>Empties the world and the engine's clocks, for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) go.Kill();
            coroutines.Clear(); toDestroy.Clear(); messages.Clear(); scenes.Clear(); sceneLoads.Clear();
            building = 0; frameCount = 0; fixedClock = 0;
            Time.timeScale = 1; Time.time = 0;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Input.Clear();
            PlayerPrefs.Reload();
        }

        /// <summary>Runs frames for that many seconds, 50 frames a second whatever the time scale.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameTime)); i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            foreach (var m in messages.Where(m => m.frame < frameCount).ToList())
            {
                messages.Remove(m);
                GameObject go = GameObject.Find(m.obj);
                if (go == null) Debug.LogError("UnitySendMessage: no object " + m.obj);
                else go.SendMessage(m.method, m.arg);
            }
            foreach (MonoBehaviour b in Live())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            for (fixedClock += Time.deltaTime; fixedClock >= FrameTime - 1e-6f; fixedClock -= FrameTime)
                foreach (MonoBehaviour b in Live()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in Live()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            UnityEngine.Networking.UnityWebRequest.AwaitPending();
            foreach (Coroutine co in coroutines.ToArray())
                if (!(co.wait is WaitForEndOfFrame) && Ready(co)) Resume(co);
            foreach (Coroutine co in coroutines.ToArray())
                if (co.wait is WaitForEndOfFrame) Resume(co);
            foreach (UI.Text t in Live().OfType<UI.Text>()) t.Rebuild();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (Object o in toDestroy.ToArray())
            {
                if (o is GameObject go) go.Kill();
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            toDestroy.Clear();
            foreach (AsyncOperation op in sceneLoads.ToArray())
            {
                if (!op.allowSceneActivation) continue;
                sceneLoads.Remove(op);
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.keep) go.Kill();
                coroutines.RemoveAll(c => c.owner.destroyed);
                Debug.Log("Scene " + op.scene + " loaded");
                Build(scenes[op.scene]);
                op.progress = 1; op.isDone = true;
            }
        }

        internal static IEnumerable<MonoBehaviour> Live() =>
            objects.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().Where(b => !b.destroyed);

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.until - 1e-4f;
                case AsyncOperation op: return op.isDone;
                case Coroutine inner: return inner.done;
                case CustomYieldInstruction c: return !c.keepWaiting;
                default: return true;
            }
        }

        static void Resume(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); return; }
            Step(co);
            if (co.done) coroutines.Remove(co);
        }

        internal static void Step(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (args < 0 ? m.GetParameters().Length == 0 : m.GetParameters().Length == args));
            return methods[(type, name, args)] = found;
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m = Method(c.GetType(), name, 0);
            if (m != null) Invoke(c, m, null);
        }

        /// <summary>An exception in a script is logged and the frame goes on, as in Unity.</summary>
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static readonly HashSet<Type> engineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (to is Behaviour b) b.enabled = ((Behaviour)from).enabled;
            // Every instance field declared below the engine base classes is copied, private ones
            // included. References into the cloned tree are redirected through map. Unity copies
            // only serialized fields; here UnityEvent fields are skipped and keep what the new
            // instance's constructor set.
            for (Type t = from.GetType(); !engineTypes.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Events.UnityEventBase) continue;
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    f.SetValue(to, v);
                }
        }

        internal static void Post(string obj, string method, string arg) => messages.Add((frameCount, obj, method, arg));

        /// <summary>A finger tap: pointer down, up and click to the object's components, if it is active.</summary>
        public static void Tap(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            var data = new EventSystems.PointerEventData();
            foreach (var h in go.GetComponents<EventSystems.IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in go.GetComponents<EventSystems.IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in go.GetComponents<EventSystems.IPointerClickHandler>()) h.OnPointerClick(data);
        }
    }
}

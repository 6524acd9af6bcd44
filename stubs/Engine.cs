// Stand-in for the Unity engine's object model: objects, game objects, components, transforms,
// messages and the script lifecycle. Plain work only, written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        /// <summary>
        /// The name of a destroyed object is still returned here, where Unity throws
        /// MissingReferenceException.
        /// </summary>
        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Two different destroyed objects compare equal here, because both count as null; Unity
        /// compares them by instance and calls them unequal.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// Gives the bare name here; Unity's ToString adds the type in parentheses, as in "Player
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>Deep copy of a game object (or of a component's game object), put in the scene.</summary>
        public static Object Instantiate(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Component comp = original as Component;
            // An original that is neither a Component nor a GameObject throws InvalidCastException
            // here; Unity clones any Object.
            GameObject source = comp != null ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Host.CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            Host.CopyFields(map);
            // While a Host builder is running, the clone's Awake and OnEnable wait until the
            // builder returns; Unity calls them before Instantiate returns.
            Host.WakeTree(copy);
            return comp != null ? map[comp] : copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
                Host.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
        }

        internal bool inScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Host.behaviours.Add(mb);
                Host.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.activeInHierarchy)
                return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children.ToArray())
                Collect(child.gameObject, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            var tree = new List<GameObject>();
            Host.Subtree(this, tree);
            var before = tree.ConvertAll(g => g.activeInHierarchy);
            active = value;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (before[i] == now)
                    continue;
                foreach (var mb in tree[i].GetComponents<MonoBehaviour>())
                {
                    if (now)
                        Host.Wake(mb);
                    else
                        Host.Disable(mb);
                }
            }
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, false); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true); }

        void SendMessage(string methodName, object value, bool hasValue)
        {
            // The message goes to every behaviour, even on an inactive object, and a message that
            // nothing receives is silently dropped; Unity skips inactive objects and by default
            // logs an error when there is no receiver.
            foreach (var mb in GetComponents<MonoBehaviour>())
                Host.Call(mb, methodName, value, hasValue);
        }

        /// <summary>
        /// Compares the whole name only, so a name containing '/' is not walked as a path down the
        /// hierarchy the way Unity does.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Host.objects.ToArray())
                if (go.name == name && go.inScene && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Any tag is accepted, and an unknown one gives an empty array; Unity throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Host.objects.ToArray())
                if (go.tag == tag && go.inScene && go.activeInHierarchy)
                    list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
                {
                    if (value)
                        Host.Wake(mb);
                    else
                        Host.Disable(mb);
                }
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        public void Invoke(string methodName, float time)
        {
            // A method with one parameter is also found and called, with null as its argument;
            // Unity's Invoke calls only parameterless methods.
            Host.invokes.Add(new Host.Pending { target = this, method = methodName, due = Time.time + time });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(co);
            // On an inactive object this first Step ends the coroutine without running it and
            // reports no error; Unity refuses to start it and logs an error.
            Host.Step(co);
            return co;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal int steppedFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Translation-only hierarchy: the world position is the parent's plus the local one; parent
    /// scale and rotation do not reach the children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parentT == null ? local : parentT.position + local; }
            set { local = parentT == null ? value : value - parentT.position; }
        }

        public Vector3 localPosition { get { return local; } set { local = value; } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 world = position;
                if (parentT != null)
                    parentT.children.Remove(this);
                parentT = value;
                if (value != null)
                    value.children.Add(this);
                position = world;
            }
        }

        public Transform root { get { return parentT == null ? this : parentT.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Matches direct children by exact name only; Unity's Find and FindChild also follow a
        /// path such as "a/b" into deeper children.
        /// </summary>
        public Transform FindChild(string name)
        {
            foreach (var child in children)
                if (child.name == name)
                    return child;
            return null;
        }

        public void DetachChildren()
        {
            foreach (var child in children.ToArray())
                child.parent = null;
        }

        /// <summary>Walks by index, as GetChild does: a child moved away during the walk skips the next one.</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
                yield return children[i];
        }
    }

    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// The type is ignored, so AddComponent adds no required component; Unity adds the required
    /// components along with the one asked for.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class Space : Attribute { public Space(float height) { } }

    /// <summary>
    /// The host's side of the stand-in: the tests and the example drive the engine through it.
    /// It resets everything, builds scenes, registers prefabs, sets input and runs frames.
    /// </summary>
    public static class Host
    {
        internal class Pending { public MonoBehaviour target; public string method; public float due; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        /// <summary>Makes the prefab for a Resources path that has none registered yet (null: none).</summary>
        public static Func<string, GameObject> PrefabMaker;
        internal static List<string> pendingLoads = new List<string>();
        internal static List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static int frame;

        /// <summary>Everything written by Debug.Log and friends, and every error a script threw.</summary>
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Length of one frame, in unscaled seconds.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>When set, Debug writes to Log only, not to the console.</summary>
        public static bool Quiet;

        /// <summary>Clears objects, time, input, services and prefs; prefs then live in dataPath (a fresh folder if null).</summary>
        public static void Reset(string dataPath = null)
        {
            foreach (var go in objects)
                go.destroyed = true;
            foreach (var mb in behaviours)
                mb.destroyed = true;
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear();
            pendingWake.Clear(); scenes.Clear(); prefabs.Clear(); PrefabMaker = null; pendingLoads.Clear(); pendingOps.Clear();
            Log.Clear(); Errors.Clear();
            building = 0; frame = 0; FrameTime = 0.02f;
            Time.Reset();
            Input.Reset();
            Random.InitState(Environment.TickCount);
            Application.Reset(dataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N")));
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            Physics2D.Reset();
            Screen.width = 1920; Screen.height = 1080;
            Debug.isDebugBuild = false;
            PlayerPrefs.Reset();
            SceneManagement.SceneManager.activeName = "";
            Services.Reset();
        }

        /// <summary>Says which builder makes a scene when it is loaded.</summary>
        public static void Scene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Runs a builder as a scene load does: what it creates is woken when it returns.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0)
            {
                var woken = pendingWake.ToArray();
                pendingWake.Clear();
                foreach (var mb in woken)
                    Wake(mb);
            }
        }

        /// <summary>Makes go the prefab that Resources.Load(path) gives; it leaves the scene and is an asset from now on.</summary>
        public static void Prefab(string path, GameObject go)
        {
            go.transform.parent = null;
            go.isAsset = true;
            prefabs[path] = go;
        }

        /// <summary>What the phone is: a mobile platform, or the editor.</summary>
        public static void Device(bool mobile, bool editor)
        {
            Application.isMobilePlatform = mobile;
            Application.isEditor = editor;
        }

        public static void ScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static SystemLanguage Language { set { Application.systemLanguage = value; } }

        public static bool DebugBuild { set { Debug.isDebugBuild = value; } }

        /// <summary>Makes the store answer the next purchase paid; only a test calls this.</summary>
        public static void AnswerNextPurchasePaid() { Purchasing.UnityPurchasing.payNext = true; }

        /// <summary>Whether a rewarded video is ready, and how the next one ends (Finished unless told otherwise).</summary>
        public static bool AdReady { set { Advertisements.Advertisement.ready = value; } }
        public static Advertisements.ShowResult AdResult { set { Advertisements.Advertisement.result = value; } }

        /// <summary>Whether the game asked to quit.</summary>
        public static bool Quitted { get { return Application.quitting; } }

        internal static GameObject MakePrefab(string path)
        {
            if (PrefabMaker == null)
                return null;
            building++;
            GameObject made;
            try { made = PrefabMaker(path); }
            finally { building--; }
            if (made != null)
                Prefab(path, made);
            return made;
        }

        public static void Touch(TouchPhase phase, Vector2 position) { Input.touchList.Add(new Touch { phase = phase, position = position }); }
        /// <summary>Moves the pointer for the next frame; down and up say that the left button went down or up there.</summary>
        public static void Mouse(Vector3 position, bool down = false, bool up = false)
        {
            Input.mousePosition = position;
            Input.mouseDown = down;
            Input.mouseUp = up;
        }
        public static void Key(KeyCode key) { Input.keys.Add(key); }

        /// <summary>Runs n frames.</summary>
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        /// <summary>Runs frames until the given unscaled time has passed.</summary>
        public static void Seconds(float seconds)
        {
            Frames(Mathf.CeilToInt(seconds / FrameTime - 0.001f));
        }

        static void Frame()
        {
            frame++;
            Time.BeginFrame(FrameTime);
            string[] loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (string scene in loads)
                SceneManagement.SceneManager.Load(scene);
            foreach (var op in pendingOps.ToArray())
                op.isDone = true;
            pendingOps.Clear();
            RunStarts();
            foreach (float step in Time.FixedSteps())
            {
                Time.inFixed = true;
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            RunStarts();
            Each("Update");
            foreach (var p in invokes.ToArray())
            {
                if (p.due > Time.time || !invokes.Contains(p))
                    continue;
                invokes.Remove(p);
                if (p.target != null)
                    Call(p.target, p.method, null, false);
            }
            foreach (var co in coroutines.ToArray())
                if (!(co.waitingOn is WaitForEndOfFrame))
                    Step(co);
            Each("LateUpdate");
            Physics2D.Visibility();
            GUI.BeginPass();
            Each("OnGUI");
            foreach (var co in coroutines.ToArray())
                if (co.waitingOn is WaitForEndOfFrame)
                    Step(co);
            foreach (var obj in pendingDestroy.ToArray())
                DestroyNow(obj);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.started || !Live(mb))
                        continue;
                    mb.started = true;
                    any = true;
                    Call(mb, "Start", null, false);
                }
            }
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabledFlag && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
        }

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Live(mb))
                    Call(mb, message, null, false);
        }

        internal static void Step(Coroutine co)
        {
            if (co.done)
                return;
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            if (co.waitingOn is AsyncOperation op && !op.isDone)
                return;
            // A yielded Coroutine is the only other value that is waited on. A yielded
            // IEnumerator, which Unity runs as a nested coroutine, only makes the outer routine
            // resume next frame, as any other yielded value does.
            if (co.waitingOn is Coroutine inner && !inner.done)
                return;
            if (co.steppedFrame == frame && !(co.waitingOn is WaitForEndOfFrame))
                return;
            co.steppedFrame = frame;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Error(e); more = false; }
            if (more)
                co.waitingOn = co.routine.Current;
            else
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        /// <summary>Finds the message on the most derived class first, public or not, and calls it; a thrown error is logged.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo method = Find(mb.GetType(), name);
            if (method == null || mb.destroyed)
                return;
            try
            {
                object[] args = method.GetParameters().Length == 1 ? new[] { arg } : null;
                // A Start declared as IEnumerator returns an iterator that is never started and is
                // dropped here, so its body never runs; Unity runs such a Start as a coroutine.
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            methodCache[(type, name)] = found;
            return found;
        }

        internal static void Error(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (building > 0)
            {
                if (!pendingWake.Contains(mb))
                    pendingWake.Add(mb);
                return;
            }
            if (mb.destroyed || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null, false);
            }
            if (mb.enabledFlag && !mb.onEnabled && !mb.destroyed)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable", null, false);
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled)
                return;
            mb.onEnabled = false;
            Call(mb, "OnDisable", null, false);
        }

        internal static void WakeTree(GameObject root)
        {
            var tree = new List<GameObject>();
            Subtree(root, tree);
            foreach (var go in tree)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    Wake(mb);
        }

        internal static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children.ToArray())
                Subtree(child.gameObject, list);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Subtree(go, tree);
                foreach (var g in tree)
                    foreach (var mb in g.GetComponents<MonoBehaviour>())
                        Disable(mb);
                foreach (var g in tree)
                    foreach (var c in g.GetComponents<Component>())
                        DestroyComponent(c);
                if (go.transform.parentT != null)
                    go.transform.parentT.children.Remove(go.transform);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                    Disable(mb);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                    Call(mb, "OnDestroy", null, false);
                behaviours.Remove(mb);
                invokes.RemoveAll(p => p.target == mb);
            }
            c.destroyed = true;
        }

        internal static void Unload()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.isAsset && !go.keepOnLoad)
                    DestroyNow(go);
        }

        internal static void RunBuilder(string scene)
        {
            if (scenes.TryGetValue(scene, out Action builder))
                Build(builder);
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
                copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour mb)
                    behaviours.Add(mb);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Copies the public (serialized) fields of each cloned component, pointing references inside the copy at the copies.</summary>
        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (!(pair.Key is Component src) || src is Transform)
                    continue;
                var dst = (Component)pair.Value;
                if (src is Behaviour b)
                    ((Behaviour)dst).enabledFlag = b.enabledFlag;
                // Every public instance field is copied, including fields marked NonSerialized and
                // types Unity cannot serialize, while private SerializeField fields keep their
                // initial values. References that are not Objects, such as lists, are shared with
                // the original, whereas Unity serializes and deep-copies them.
                foreach (var f in src.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.IsInitOnly)
                        continue;
                    object value = f.GetValue(src);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        value = mapped;
                    else if (value is Array array)
                    {
                        var clone = (Array)array.Clone();
                        for (int i = 0; i < clone.Length; i++)
                            if (clone.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
                                clone.SetValue(m, i);
                        value = clone;
                    }
                    f.SetValue(dst, value);
                }
            }
        }
    }
}

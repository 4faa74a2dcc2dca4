// Stand-in for the Unity engine, which is not on this machine: objects, components and the game
// loop on a simulated clock, with only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (!a && !b) || ReferenceEquals(a, b) && a;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Every queued target is turned into its GameObject, so destroying a component here
        /// removes its whole GameObject; Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
        public static void DontDestroyOnLoad(Object obj) => Engine.gameObjectOf(obj).kept = true;
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, Vector3.zero, Quaternion.identity);

        /// <summary>
        /// The copy comes from rerunning the prefab's builder, not from cloning, so changes made to
        /// the loaded original don't carry over and the rotation is ignored, unlike Unity's
        /// Instantiate.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject prefab = Engine.gameObjectOf(original);
            Engine.building++;
            GameObject copy = prefab.builder();
            Engine.building--;
            copy.transform.position = position;
            Engine.awaken(copy);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept, live;
        internal Func<GameObject> builder;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            live = !Engine.loadingAsset;
            if (live)
                Engine.objects.Add(this);
            foreach (Type t in types.Where(t => t != typeof(RectTransform)))
                AddComponent(t);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (Engine.building == 0)
                Engine.wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy && Engine.building == 0)
                Engine.activeChanged(this, value);
        }

        /// <summary>
        /// A message that no component handles is ignored here; Unity's SendMessage logs an error
        /// for a missing receiver by default.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (Component c in components.ToArray())
                Engine.call(c, method, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        internal bool awoken, started, isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string method, float time) => Engine.invokes.Add((this, method, Time.time + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == method);
        public void StopCoroutine(string method) => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.name == method);

        public void StartCoroutine(string method)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine '" + method + "' couldn't be started because the game object is inactive");
                return;
            }
            Engine.Routine r = new Engine.Routine { owner = this, name = method, body = (IEnumerator)Engine.call(this, method) };
            Engine.routines.Add(r);
            Engine.step(r);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are searched, by exact name; Unity also accepts a path with
        /// slashes.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public Vector3 position
        {
            // Position is the parent's position plus the local offset, ignoring the parents'
            // rotation and scale, which Unity applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // The anchored position here is simply the local position, with none of the anchor and
            // pivot offsets Unity uses.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    /// <summary>
    /// The engine's own side, used by the example that plays its part: scenes and prefabs as they
    /// are registered, and the frames that run the game.
    /// </summary>
    public static class Engine
    {
        public class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public float wakeAt;
            public int frame;
        }

        public const float frameTime = 0.02f;
        public static string scene;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(Object target, float at)> destroys = new List<(Object, float)>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int building, frames;
        internal static bool loadingAsset;
        static string pendingScene;
        static float fixedTime;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> liveObjects => objects.Where(o => o.activeInHierarchy).ToArray();
        public static void registerScene(string name, Action build) => scenes[name] = build;
        public static void registerPrefab(string path, Func<GameObject> build) => prefabs[path] = build;
        public static void pressKey(KeyCode key) => keys.Add(key);

        internal static GameObject gameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        internal static GameObject loadPrefab(string path)
        {
            if (!prefabs.TryGetValue(path, out Func<GameObject> build))
                return null;
            loadingAsset = true;
            building++;
            GameObject prefab = build();
            building--;
            loadingAsset = false;
            prefab.builder = build;
            return prefab;
        }

        /// <summary>Destroys everything, kept objects too, and starts the named scene.</summary>
        public static void start(string name)
        {
            foreach (GameObject go in objects.ToArray())
                destroyNow(go);
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            pendingScene = null;
            Time.timeScale = 1;
            loadScene(name);
        }

        static void loadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!rootOf(go).kept)
                    destroyNow(go);
            scene = name;
            Console.WriteLine("scene: " + name);
            building++;
            scenes[name]();
            building--;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    awaken(go);
        }

        internal static void loadSceneLater(string name) => pendingScene = name;

        static GameObject rootOf(GameObject go) => go.transform.parent == null ? go : rootOf(go.transform.parent.gameObject);

        static IEnumerable<GameObject> hierarchy(GameObject go) =>
            new[] { go }.Concat(go.transform.children.SelectMany(c => hierarchy(c.gameObject)));

        static IEnumerable<GameObject> activeTree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.Where(c => c.gameObject.active).SelectMany(c => activeTree(c.gameObject)));

        internal static void awaken(GameObject go)
        {
            foreach (GameObject g in hierarchy(go).ToArray())
            {
                if (!g.live)
                {
                    g.live = true;
                    objects.Add(g);
                }
                foreach (Component c in g.components.ToArray())
                    wake(c);
            }
        }

        internal static void wake(Component c)
        {
            if (c is Behaviour b && !b.awoken && c.gameObject.live && c.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                call(b, "Awake");
                if (b.enabled && !b.destroyed)
                    call(b, "OnEnable");
            }
        }

        internal static void activeChanged(GameObject go, bool active)
        {
            foreach (GameObject g in activeTree(go).ToArray())
            {
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (!active)
                    {
                        routines.RemoveAll(r => ReferenceEquals(r.owner, b));
                        if (b.awoken && b.enabled)
                            call(b, "OnDisable");
                    }
                    else if (!b.awoken)
                        wake(b);
                    else if (b.enabled)
                        call(b, "OnEnable");
                }
            }
        }

        static void destroyNow(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (Transform child in go.transform.children.ToArray())
                destroyNow(child.gameObject);
            foreach (Behaviour b in go.components.OfType<Behaviour>().Where(b => b.awoken))
            {
                if (b.enabled && go.activeInHierarchy)
                    call(b, "OnDisable");
                call(b, "OnDestroy");
            }
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
            invokes.RemoveAll(i => i.owner.gameObject == (object)go);
            routines.RemoveAll(r => r.owner.gameObject == (object)go);
            go.transform.SetParent(null);
        }

        static MethodInfo find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            MethodInfo m = null;
            for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name, as the engine does; none found, nothing happens.</summary>
        internal static object call(Component c, string name, object value = null)
        {
            MethodInfo m = find(c.GetType(), name);
            if (m == null || c.destroyed)
                return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            // With DoNotWrapExceptions an exception in a game method leaves call and stops the
            // whole frame, whereas Unity logs it and goes on with the other scripts.
            return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void step(Routine r)
        {
            r.frame = frames;
            if (!r.body.MoveNext())
                routines.Remove(r);
            else
                r.wakeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static IEnumerable<Behaviour> running() =>
            objects.ToArray().Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Behaviour>().ToArray())
                .Where(b => b.awoken && b.enabled && !b.destroyed);

        /// <summary>One frame of the game: Start, the fixed steps, Update, invokes, coroutines, then
        /// what the frame left to destroy and the scene it asked for.</summary>
        public static void frame()
        {
            frames++;
            Time.realtimeSinceStartup += frameTime;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (Behaviour b in running().Where(b => !b.started))
            {
                b.started = true;
                call(b, "Start");
            }
            for (fixedTime += Time.deltaTime; fixedTime >= frameTime; fixedTime -= frameTime)
            {
                foreach (Behaviour b in running().Where(b => b.started))
                    call(b, "FixedUpdate");
                // Bodies move only by their own velocity: no gravity, forces or collisions, as
                // Unity's physics would add.
                foreach (Rigidbody2D rb in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody2D>()))
                    rb.transform.position += (Vector3)(rb.velocity * frameTime);
            }
            foreach (Behaviour b in running().Where(b => b.started))
                call(b, "Update");
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToArray())
            {
                invokes.Remove(i);
                call(i.owner, i.method);
            }
            foreach (Routine r in routines.Where(r => r.frame < frames && r.wakeAt <= Time.time).ToArray())
                if (routines.Contains(r))
                    step(r);
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToArray())
            {
                destroys.Remove(d);
                destroyNow(gameObjectOf(d.target));
            }
            keys.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                loadScene(name);
            }
        }

        public static void run(float seconds)
        {
            for (float t = 0; t < seconds; t += frameTime)
                frame();
        }
    }
}

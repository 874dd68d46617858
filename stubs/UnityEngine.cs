// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, messages, the frame
// loop, Resources, PlayerPrefs, input and a ground-plane raycast. Nothing is drawn; no real physics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        public virtual string name { get; set; }
        /// <summary>
        /// Two live objects can share an ID here, since RuntimeHelpers.GetHashCode does not promise
        /// unique values, whereas Unity's instance IDs are unique.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        static bool Dead(Object o) { return (object)o == null || o.m_destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        /// <summary>
        /// Destroys at once, whereas Unity waits until the end of the current frame; and the cast
        /// means passing a Component throws InvalidCastException here, while Unity destroys just
        /// that component.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy((GameObject)obj); }
        /// <summary>
        /// Casts to GameObject, so a Component argument throws here, whereas Unity accepts a
        /// component and keeps its whole GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { ((GameObject)obj).m_keep = true; }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here, while Unity also accepts a component and
            // returns the matching component on the copy; Copy also carries over every instance
            // field, private and non-serialized ones included, where Unity copies only serialized
            // data.
            GameObject copy = Engine.Copy((GameObject)original, null);
            Engine.Wake(copy);
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true, m_keep, m_inScene;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            m_components.Add(transform);
            m_inScene = inScene;
            if (inScene) Engine.s_objects.Add(this);
        }

        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            m_active = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = Activator.CreateInstance<T>();
            c.gameObject = this;
            m_components.Add(c);
            Engine.Wake(this);
            return c;
        }

        /// <summary>This object, then its active children and theirs, depth first.</summary>
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform c in transform.m_children.ToArray())
                if (c.gameObject.m_active)
                    foreach (GameObject g in c.gameObject.Tree()) yield return g;
        }

        public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return Tree().SelectMany(g => g.m_components).OfType<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return Tree().SelectMany(g => g.m_components).OfType<T>().ToArray(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Engine.Send(new[] { this }, methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            return Engine.s_objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.s_objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool m_awoken, m_started;

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Engine.Send(gameObject.Tree(), methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.s_invokes.Add(new Engine.Invocation { target = this, method = methodName, time = Engine.s_time + time, repeat = repeatRate });
        }

        public void CancelInvoke() { Engine.s_invokes.RemoveAll(i => ReferenceEquals(i.target, this)); }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>Children are neither rotated nor scaled: position is the parent's plus localPosition.</summary>
    public class Transform : Component
    {
        internal List<Transform> m_children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition, localEulerAngles;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parent != null) parent.m_children.Remove(this);
            parent = newParent;
            if (newParent != null) newParent.m_children.Add(this);
            position = world;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            // Only the yaw is set from the ground-plane direction and any height difference is
            // ignored, whereas Unity's LookAt also pitches the transform toward the target.
            localEulerAngles = new Vector3(0, (float)((Math.Atan2(d.x, d.z) * 180 / Math.PI + 360) % 360), 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) { return Math.Max(min, Math.Min(max, value)); }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();
        public static int Range(int min, int max) { return s_random.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Resources/PATH.txt as a TextAsset, or Resources/PATH.prefab as a GameObject kept out of the scene.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".txt")) return new TextAsset { name = path, text = File.ReadAllText(file + ".txt") };
            if (!File.Exists(file + ".prefab")) return null;

            // One object a line, two spaces of indent a level: "Name: Component, Component".
            List<GameObject> levels = new List<GameObject>();
            foreach (string line in File.ReadAllLines(file + ".prefab").Where(l => l.Trim() != ""))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] parts = line.Trim().Split(':');
                GameObject g = new GameObject(parts[0].Trim(), false);
                if (depth > 0) g.transform.SetParent(levels[depth - 1].transform);
                levels.RemoveRange(depth, levels.Count - depth);
                levels.Add(g);
                foreach (string type in parts.Skip(1).SelectMany(p => p.Split(',')).Select(p => p.Trim()).Where(p => p != ""))
                {
                    Component c = (Component)Activator.CreateInstance(Engine.FindType(type));
                    c.gameObject = g;
                    g.m_components.Add(c);
                }
            }
            return levels[0];
        }
    }

    /// <summary>Kept in a plain file, key TAB value a line: $PLAYERPREFS, else playerprefs.txt.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_prefs;
        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (s_prefs == null)
                {
                    s_prefs = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string[] kv in File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).Where(kv => kv.Length == 2))
                            s_prefs[kv[0]] = kv[1];
                }
                return s_prefs;
            }
        }

        static void Save() { File.WriteAllLines(FilePath, Prefs.Select(kv => kv.Key + "\t" + kv.Value)); }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static string GetString(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : ""; }
        /// <summary>
        /// Parses whatever string is stored, so SetString("k", "5") then GetInt("k") gives 5 here,
        /// where Unity keeps ints and strings apart and returns 0.
        /// </summary>
        public static int GetInt(string key) { int v; return int.TryParse(GetString(key), out v) ? v : 0; }
        /// <summary>
        /// Writes the whole file on every set, whereas Unity writes to disk only on
        /// PlayerPrefs.Save or on quit.
        /// </summary>
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }

    public enum KeyCode { None, Escape, Z }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public static class Input
    {
        internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        /// <summary>The host's mouse point: x and y on the screen are x and z on the ground.</summary>
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
    }

    /// <summary>Always there, looking straight down: a screen point is the ground point (x, 0, y).</summary>
    public class Camera
    {
        public static Camera main = new Camera();
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray { origin = new Vector3(pos.x, 0, pos.y) }; }
    }

    public struct Ray { public Vector3 origin; }
    public struct RaycastHit { public Vector3 point; public Collider collider; }

    /// <summary>A circle of this radius on the ground around its object's position.</summary>
    public class Collider : Component
    {
        public float radius;
    }

    public static class Physics
    {
        /// <summary>
        /// maxDistance is ignored, and among the colliders whose ground circle holds the point, the
        /// one with the smallest radius wins; Unity's Raycast returns the nearest hit along the ray
        /// within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            Collider hit = Engine.s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<Collider>()
                .Where(c => Vector3.Distance(new Vector3(c.transform.position.x, 0, c.transform.position.z), ray.origin) <= c.radius)
                .OrderBy(c => c.radius).FirstOrDefault();
            hitInfo = new RaycastHit { point = ray.origin, collider = hit };
            return hit != null;
        }
    }

    public class Animator : Behaviour
    {
        public string state;
        /// <summary>
        /// Only records the state name; nothing is animated or evaluated, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
    }

    /// <summary>What the host drives: scenes, the frame loop, typed keys; Reset is for tests.</summary>
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public double time; public float repeat; }

        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<Invocation> s_invokes = new List<Invocation>();
        internal static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static double s_time;
        internal static bool s_building;
        public const float FrameTime = 0.1f;

        public static IEnumerable<GameObject> Objects { get { return s_objects.ToArray(); } }
        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }
        public static void PressKey(KeyCode key) { Input.s_keys.Add(key); }

        /// <summary>Start for what has not started, Update, then the Invokes that fall due.</summary>
        public static void Frame()
        {
            StartAll();
            // The enabled flag is never checked, so a behaviour with enabled false still gets
            // Start and Update here, unlike Unity, which skips both for disabled behaviours.
            foreach (MonoBehaviour b in Behaviours())
                if (b.gameObject.activeInHierarchy && !b.gameObject.m_destroyed) Call(b, "Update");
            s_time += FrameTime;
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i) || i.time > s_time + 1e-4) continue;
                if (i.repeat < 0) s_invokes.Remove(i); else i.time += i.repeat;
                Call(i.target, i.method);
            }
            Input.s_keys.Clear();
        }

        /// <summary>Destroys every object, kept ones too, and forgets time, keys, PlayerPrefs read and services started.</summary>
        public static void Reset()
        {
            foreach (GameObject g in s_objects.ToArray()) if (g.transform.parent == null) Destroy(g);
            s_invokes.Clear();
            s_time = 0;
            Input.s_keys.Clear();
            PlayerPrefs.s_prefs = null;
            Advertisements.Advertisement.s_initialized = false;
            Purchasing.UnityPurchasing.approvePurchases = false;
            Purchasing.UnityPurchasing.failInitialize = false;
        }

        static MonoBehaviour[] Behaviours()
        {
            return s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<MonoBehaviour>().Where(b => b.m_awoken).ToArray();
        }

        internal static void StartAll()
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.m_started && !b.gameObject.m_destroyed && b.gameObject.activeInHierarchy) { b.m_started = true; Call(b, "Start"); }
        }

        /// <summary>Awake, once, for each component of an active object in the scene and its active children.</summary>
        internal static void Wake(GameObject g)
        {
            if (s_building || !g.m_inScene || !g.activeInHierarchy) return;
            foreach (GameObject o in g.Tree())
                foreach (Component c in o.m_components.ToArray())
                    if (!c.m_awoken) { c.m_awoken = true; Call(c, "Awake"); }
        }

        internal static void Destroy(GameObject g)
        {
            if (g.m_destroyed) return;
            foreach (Transform child in g.transform.m_children.ToArray()) Destroy(child.gameObject);
            foreach (Component c in g.m_components.ToArray()) if (c.m_awoken) Call(c, "OnDestroy");
            g.m_destroyed = true;
            s_objects.Remove(g);
            s_invokes.RemoveAll(i => ReferenceEquals(i.target.gameObject, g));
            if (g.transform.parent != null) g.transform.parent.m_children.Remove(g.transform);
        }

        /// <summary>Copies an object, its children and their components with their field values into the scene.</summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject g = new GameObject(original.name, true) { tag = original.tag, m_active = original.m_active };
            g.transform.SetParent(parent);
            g.transform.localPosition = original.transform.localPosition;
            g.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component c in original.m_components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) f.SetValue(n, f.GetValue(c));
                n.gameObject = g;
                g.m_components.Add(n);
            }
            foreach (Transform child in original.transform.m_children) Copy(child.gameObject, g.transform);
            return g;
        }

        internal static void Send(IEnumerable<GameObject> targets, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in targets.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.m_components.ToArray()) received |= Call(c, method, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        /// <summary>Calls the method of that name, of any access, with the one argument or none.</summary>
        internal static bool Call(object target, string method, object value = null)
        {
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value))
                value = Convert.ChangeType(value, ps[0].ParameterType);
            try { m.Invoke(target, ps.Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in new[] { "", "UnityEngine.", "UnityEngine.UI." }.Select(prefix => a.GetType(prefix + name)))
                    if (t != null) return t;
            throw new TypeLoadException(name);
        }
    }
}

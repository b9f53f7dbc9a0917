// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and
// ScriptableObject: lifecycle (Awake deferred to first activation), Instantiate, Destroy, Find,
// SendMessage. Objects live in Host's scene list; prefab assets are templates outside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = System.Threading.Interlocked.Increment(ref nextId);
        internal bool destroyed;
        string objName = "";
        public virtual string name { get { return objName; } set { objName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate(original, null); }
        public static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject)
            {
                // The clone gets only its constructor and the copied fields; Unity runs Awake and
                // OnEnable on a new ScriptableObject, and this stub calls neither.
                Object so = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, so, null);
                so.name = original.name + "(Clone)";
                return so;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            copy.name = src.name + "(Clone)";
            foreach (GameObject g in map.Values.OfType<GameObject>()) { g.asset = false; Host.objects.Add(g); }
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.Refresh();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { activeSelf = src.activeSelf, layer = src.layer, tag = src.tag };
            map[src] = g;
            Transform st = src.transform, t = g.transform;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            map[st] = t;
            foreach (Component c in src.components)
                if (!(c is Transform)) map[c] = g.Add(c.GetType(), false);
            foreach (Transform ch in st.children) CloneTree(ch.gameObject, map).transform.SetParent(t, false);
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        // Serialized-style copy: every instance field declared below the engine base classes.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            FieldInfo[] fields;
            Type type = from.GetType();
            if (!fieldCache.TryGetValue(type, out fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != null; t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                fieldCache[type] = fields = list.ToArray();
            }
            // Unlike Unity's serializer, private fields without [SerializeField] are copied too. A
            // field holding a plain class or a dictionary ends up sharing the same instance with
            // the clone rather than getting a fresh copy: CopyValue treats only Objects, arrays
            // and List<T> specially.
            foreach (FieldInfo f in fields) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object, mapped;
            if (o != null) return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
                return a;
            }
            if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) l.Add(CopyValue(e, map));
                return l;
            }
            return v;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) Host.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject) ((GameObject)obj).Kill();
            else if (obj is Component) ((Component)obj).Kill();
            else obj.destroyed = true;
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in Host.objects.ToArray())
                if (g.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(g)) return g;
                    Component c = g.GetComponent(type);
                    if (c != null) return c;
                }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, keep, live;
        public bool activeSelf { get; internal set; } = true;
        public int layer;
        /// <summary>
        /// tag and layer take any value in this stub; Unity throws for a tag not defined in the
        /// project and rejects a layer outside 0 to 31.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!asset) { Host.objects.Add(this); live = true; }
        }

        public bool activeInHierarchy { get { return !asset && !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed) return;
            activeSelf = value;
            Refresh();
        }

        // Brings this object and its children in line with activeInHierarchy: Awake, OnEnable, OnDisable.
        internal void Refresh()
        {
            bool act = activeInHierarchy;
            if (!act && live) Host.StopCoroutines(this);
            live = act;
            foreach (Component c in components.ToArray()) (c as Behaviour)?.Sync();
            foreach (Transform ch in transform.children.ToArray()) ch.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// [RequireComponent] and [DisallowMultipleComponent] are not looked at here, so no
        /// required component is added and duplicates are allowed, unlike Unity.
        /// </summary>
        public Component AddComponent(Type type) { return Add(type, true); }
        internal Component Add(Type type, bool sync)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (sync) (c as Behaviour)?.Sync();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var r = new List<Component>();
            Collect(type, includeInactive, r);
            return r.ToArray();
        }
        void Collect(Type type, bool inactive, List<Component> r)
        {
            if (!inactive && !activeInHierarchy && !asset || asset && !inactive && !activeSelf) return;
            r.AddRange(components.Where(c => type.IsInstanceOfType(c)));
            foreach (Transform ch in transform.children) ch.gameObject.Collect(type, inactive, r);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in Host.objects.ToArray())
            {
                if (g.name != parts[0] || !g.activeInHierarchy || name.StartsWith("/") && g.transform.parent != null) continue;
                if (parts.Length == 1) return g;
                Transform t = g.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        internal bool Send(string methodName, object value)
        {
            bool found = false;
            if (!activeInHierarchy) return false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Host.Call(c, methodName, value)) found = true;
            return found;
        }

        internal void Kill()
        {
            if (destroyed) return;
            foreach (Transform ch in transform.children.ToArray()) ch.gameObject.Kill();
            bool wasLive = live;
            live = false;
            if (wasLive) Host.StopCoroutines(this);
            foreach (Component c in components.ToArray()) if (c != transform) c.Kill();
            transform.SetParentRaw(null);
            Host.objects.Remove(this);
            destroyed = transform.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }

        internal virtual void Kill()
        {
            if (destroyed) return;
            if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
            var b = this as Behaviour;
            if (b != null)
            {
                b.dead = true;
                b.Sync();
                if (b.awoken) Host.Call(this, "OnDestroy", null);
            }
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, onEnabled, started, dead;
        public bool enabled { get { return on; } set { if (on != value) { on = value; Sync(); } } }

        internal void Sync()
        {
            GameObject g = gameObject;
            if (g.asset || destroyed) return;
            bool active = g.activeInHierarchy && !dead;
            if (active && !awoken)
            {
                awoken = true;
                Host.Call(this, "Awake", null);
                if (destroyed || !g.activeInHierarchy) return;
            }
            if (active && on && !onEnabled) { onEnabled = true; Host.Call(this, "OnEnable", null); }
            else if ((!active || !on) && onEnabled) { onEnabled = false; Host.Call(this, "OnDisable", null); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Host.Method(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Host.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Host.Stop(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Host.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Host.Stop(this, c => c.method == methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// No Awake or OnEnable is called on the new instance, unlike Unity's CreateInstance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform par;
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Transform parent { get { return par; } set { SetParent(value, true); } }
        public Transform root { get { return par == null ? this : par.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Quaternion rotation
        {
            get { return par == null ? lr : par.rotation * lr; }
            set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
        public Vector3 position { get { return par == null ? lp : par.TransformPoint(lp); } set { lp = par == null ? value : par.InverseTransformPoint(value); } }
        Vector3 TransformPoint(Vector3 p) { return rotation * Vector3.Scale(lossyScale, p) + position; }
        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == par) return;
            for (Transform t = p; t != null; t = t.par) if (t == this) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            if (p != null && p.gameObject.asset != gameObject.asset) SetAsset(gameObject, p.gameObject.asset);
            gameObject.Refresh();
        }
        static void SetAsset(GameObject g, bool asset)
        {
            g.asset = asset;
            if (asset) Host.objects.Remove(g); else if (!Host.objects.Contains(g)) Host.objects.Add(g);
            foreach (Transform c in g.transform.children) SetAsset(c.gameObject, asset);
        }
        internal void SetParentRaw(Transform p)
        {
            if (par != null) par.children.Remove(this);
            par = p;
            if (p != null) p.children.Add(this);
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }
}

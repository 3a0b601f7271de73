// Stand-in for UnityEngine's GameObject (Unity 4.x API surface used by this project).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep, asset;
        readonly Transform tr;
        int lay;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            if (!asset) scene.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public int layer
        {
            get { return lay; }
            set { if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); else lay = value; }
        }
        /// <summary>
        /// Any string is stored here; Unity raises an error for a tag that is not defined in the
        /// tag manager.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            if (value == self) return;
            List<KeyValuePair<GameObject, bool>> before = ActiveStates(tr);
            self = value;
            Notify(before);
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(Transform root)
        {
            List<KeyValuePair<GameObject, bool>> list = new List<KeyValuePair<GameObject, bool>>();
            Collect(root, g => list.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)));
            return list;
        }
        internal static void Notify(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (KeyValuePair<GameObject, bool> kv in before)
                if (!kv.Key.destroyed && kv.Key.activeInHierarchy != kv.Value) Activate(kv.Key.transform, false);
        }
        internal static void Collect(Transform t, Action<GameObject> action)
        {
            action(t.gameObject);
            foreach (Transform c in t.children.ToArray()) Collect(c, action);
        }
        // Runs Awake/OnEnable or OnDisable on the scripts of one object (or, with deep, of its active hierarchy).
        internal static void Activate(Transform t, bool deep)
        {
            GameObject g = t.gameObject;
            if (g.asset) return;
            bool on = g.activeInHierarchy;
            foreach (Component c in g.comps.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) { if (on) mb.Activate(); else mb.Deactivate(); }
            }
            if (deep && on) foreach (Transform c in t.children.ToArray()) Activate(c, true);
        }

        /// <summary>
        /// Each copied component is a new default instance of its type with no field values carried
        /// over, unlike Unity's cloning, which copies serialized fields.
        /// </summary>
        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            GameObject g = new GameObject(name);
            g.lay = lay;
            g.tagName = tagName;
            g.self = self;
            map[this] = g;
            map[tr] = g.tr;
            g.tr.CopyLocal(tr, parent);
            foreach (Component c in comps)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform c in tr.children) c.gameObject.CloneTree(map, g.tr);
            return g;
        }
        void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !asset) PlayerLoop.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { return AddComponent(PlayerLoop.FindType(className)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !asset && activeInHierarchy) mb.Activate();
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return comps.Find(c => type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return comps.Find(c => c.GetType().Name == type); }
        public T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }
        public Component[] GetComponents(Type type) { return ToArray(comps.FindAll(c => type.IsInstanceOfType(c)), type); }
        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type, false);
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return (T[])GetComponentsInChildren(typeof(T), false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return (T[])GetComponentsInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(tr, g => { if (includeInactive || g.activeInHierarchy) found.AddRange(g.comps.FindAll(c => type.IsInstanceOfType(c))); });
            return ToArray(found, type);
        }
        static Component[] ToArray(List<Component> list, Type type)
        {
            Array a = Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return (Component[])a;
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Deliver(new[] { this }, methodName, value, options);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            List<GameObject> list = new List<GameObject>();
            for (Transform t = tr; t != null; t = t.parent) list.Add(t.gameObject);
            Deliver(list, methodName, value, options);
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(tr, g => { if (g.activeInHierarchy) list.Add(g); });
            Deliver(list, methodName, value, options);
        }
        static void Deliver(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in targets)
                foreach (Component c in g.comps.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && mb.Call(methodName, value, true)) received = true;
                }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in scene)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                Transform t = g.tr;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parent;
                if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined simply gives an empty array here; Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return scene.FindAll(g => !g.destroyed && g.tagName == tag && g.activeInHierarchy).ToArray();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform c in tr.children.ToArray()) c.gameObject.DestroyNow();
            foreach (Component c in comps.ToArray()) if (c != tr) c.DestroyNow();
            if (tr.parent != null) tr.parent.children.Remove(tr);
            destroyed = tr.destroyed = true;
        }

        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
    }
}

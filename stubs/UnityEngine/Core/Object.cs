// Stand-in for UnityEngine's Object (Unity 4.x API surface used by this project): identity, destroy, find, Instantiate as a deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        string objName = "";
        HideFlags flags;

        public string name
        {
            get { Component c = this as Component; return c != null && c.go != null ? c.go.name : objName; }
            set { Component c = this as Component; if (c != null && c.go != null) c.go.name = value; else objName = value; }
        }
        public HideFlags hideFlags { get { return flags; } set { flags = value; } }
        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return ReferenceEquals(b, null) || b.destroyed;
            if (ReferenceEquals(b, null)) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) PlayerLoop.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }
        /// <summary>
        /// allowDestroyingAssets is ignored and the object is always destroyed, whereas Unity
        /// refuses to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            Component c = target as Component;
            GameObject g = c != null ? c.gameObject : target as GameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in GameObject.scene)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
            return (Object[])a;
        }
        public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // GameObjects and components copy the whole hierarchy; references into it are remapped to the copies.
        static Object Clone(Object original, bool posed, Vector3 pos, Quaternion rot)
        {
            Component comp = original as Component;
            GameObject src = comp != null ? comp.gameObject : original as GameObject;
            Copier copier = new Copier();
            if (src == null)
            {
                Object asset = (Object)memberwise.Invoke(original, null);
                asset.id = ++lastId;
                copier.CopyFields(original, asset);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject copy = src.CloneTree(copier.map, null);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = posed ? pos : src.transform.position;
            copy.transform.localRotation = posed ? rot : src.transform.rotation;
            foreach (KeyValuePair<Object, Object> kv in copier.map)
                if (kv.Key is Component && !(kv.Key is Transform)) copier.CopyFields(kv.Key, kv.Value);
            GameObject.Activate(copy.transform, true);
            return comp != null ? copier.map[comp] : copy;
        }

        sealed class Copier
        {
            internal readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            readonly Dictionary<object, object> seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            internal void CopyFields(object from, object to)
            {
                for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Copied(f)) f.SetValue(to, Value(f.GetValue(from)));
            }

            // Stand-in types keep their whole state; the project's own types copy what Unity serializes.
            static bool Copied(FieldInfo f)
            {
                if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
                if (StandIn(f.DeclaringType)) return true;
                return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType);
            }
            static bool StandIn(Type t) { string n = t.Assembly.GetName().Name; return n == "UnityEngine" || n == "Plugins"; }
            static bool Serializable(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || StandIn(t)) return true;
                if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
                if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
                return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !t.IsAbstract;
            }

            object Value(object v)
            {
                Object o = v as Object;
                if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
                if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
                object r;
                // Through seen, an instance met twice, or a cycle, stays shared in the copy;
                // Unity's serializer instead gives each field holding a plain serializable class
                // its own separate copy.
                if (seen.TryGetValue(v, out r)) return r;
                Type t = v.GetType();
                Array a = v as Array;
                if (a != null)
                {
                    Array b = (Array)a.Clone();
                    seen[v] = b;
                    if (a.Rank == 1) for (int i = 0; i < a.Length; i++) b.SetValue(Value(a.GetValue(i)), i);
                    return b;
                }
                if (t.Assembly == typeof(object).Assembly && !(v is IList) && !(v is IDictionary)) return v;
                IList list = v as IList;
                if (list != null)
                {
                    IList l = (IList)Activator.CreateInstance(t);
                    seen[v] = l;
                    foreach (object x in list) l.Add(Value(x));
                    return l;
                }
                IDictionary dict = v as IDictionary;
                if (dict != null)
                {
                    IDictionary d = (IDictionary)Activator.CreateInstance(t);
                    seen[v] = d;
                    foreach (DictionaryEntry e in dict) d[Value(e.Key)] = Value(e.Value);
                    return d;
                }
                object n = memberwise.Invoke(v, null);
                seen[v] = n;
                CopyFields(v, n);
                return n;
            }
        }
    }
}

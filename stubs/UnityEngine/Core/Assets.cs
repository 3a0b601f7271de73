// Stand-in for UnityEngine's AssetBundle, AssetBundleCreateRequest, Resources and ScriptableObject (Unity 4.x API surface used by this project).
// A bundle is the stand-in's own placeholder format: UTF-8 text, first line "AssetBundle", then one "name" or "name:TypeName" line per asset.
// Indented lines under an asset give it content: under a GameObject "part sx,sy,sz cx,cy,cz" adds a box part (mesh, renderer with
// a material of the part's name, mesh collider; on the object itself when the part has its name); under another type "field=value" sets a public string, List<string> (a,b) or
// List<Vector3> (x,y,z;x,y,z) field.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, Type>> entries = new List<KeyValuePair<string, Type>>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        readonly Dictionary<string, List<string>> contents = new Dictionary<string, List<string>>();

        internal static AssetBundle Parse(byte[] bytes)
        {
            string[] lines = Encoding.UTF8.GetString(bytes ?? new byte[0]).TrimStart('\uFEFF').Replace("\r", "").Split('\n');
            if (lines[0].Trim() != "AssetBundle") return null;
            AssetBundle bundle = new AssetBundle();
            foreach (string line in lines.Skip(1))
            {
                if (line.StartsWith(" ") && bundle.entries.Count > 0 && line.Trim().Length > 0)
                {
                    string last = bundle.entries[bundle.entries.Count - 1].Key;
                    if (!bundle.contents.ContainsKey(last)) bundle.contents[last] = new List<string>();
                    bundle.contents[last].Add(line.Trim());
                    continue;
                }
                string[] p = line.Trim().Split(':');
                if (p[0].Length == 0) continue;
                Type t = p.Length > 1 ? PlayerLoop.FindType(p[1].Trim()) : null;
                bundle.entries.Add(new KeyValuePair<string, Type>(p[0], t ?? typeof(GameObject)));
            }
            return bundle;
        }
        /// <summary>
        /// The bundle is parsed within the call, so the returned request is already finished; in
        /// Unity, CreateFromMemory loads over later frames and the request completes then.
        /// </summary>
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = Parse(binary) }; }

        public bool Contains(string name) { return entries.Exists(e => e.Key == name); }
        public Object Load(string name) { int i = entries.FindIndex(e => e.Key == name); return i < 0 ? null : Get(name, entries[i].Value); }
        public Object Load(string name, Type type) { return Contains(name) ? Get(name, type) : null; }
        public Object[] LoadAll(Type type)
        {
            return entries.Where(e => type.IsAssignableFrom(e.Value)).Select(e => Get(e.Key, e.Value)).ToArray();
        }
        public Object[] LoadAll() { return LoadAll(typeof(Object)); }
        public Object mainAsset { get { return entries.Count == 0 ? null : Get(entries[0].Key, entries[0].Value); } }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) DestroyImmediate(o);
            loaded.Clear();
            entries.Clear();
        }
        Object Get(string name, Type type)
        {
            string key = name + ":" + type.FullName;
            Object o;
            if (!loaded.TryGetValue(key, out o) || !o)
            {
                loaded[key] = o = Resources.Blank(type, name);
                List<string> content;
                if (contents.TryGetValue(name, out content)) foreach (string c in content) Fill(o, c);
            }
            return o;
        }

        static void Fill(Object o, string line)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                string[] p = line.Split(' ');
                Vector3 size = Vector(p[1]), center = p.Length > 2 ? Vector(p[2]) : Vector3.zero;
                GameObject part = p[0] == go.name ? go : new GameObject(p[0], true);
                if (part != go) part.transform.parent = go.transform;
                Vector3[] vs = new Vector3[8];
                for (int i = 0; i < 8; i++) vs[i] = center + new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z) / 2;
                Mesh mesh = new Mesh { name = p[0], vertices = vs, triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 } };
                mesh.RecalculateBounds();
                part.AddComponent<MeshFilter>().sharedMesh = mesh;
                part.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = p[0] };
                part.AddComponent<MeshCollider>();
                return;
            }
            int eq = line.IndexOf('=');
            FieldInfo f = o.GetType().GetField(line.Substring(0, eq));
            string v = line.Substring(eq + 1);
            if (f.FieldType == typeof(List<Vector3>)) f.SetValue(o, v.Split(';').Select(Vector).ToList());
            else if (f.FieldType == typeof(List<string>)) f.SetValue(o, v.Split(',').ToList());
            else f.SetValue(o, v);
        }

        static Vector3 Vector(string s)
        {
            float[] f = s.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(f[0], f[1], f[2]);
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // No art is shipped: every path gives a blank placeholder of the requested type (a Material for a path under "Materials", else a GameObject).
        public static Object Load(string path)
        {
            return Load(path, path.IndexOf("Material", StringComparison.OrdinalIgnoreCase) >= 0 ? typeof(Material) : typeof(GameObject));
        }
        /// <summary>
        /// Where Unity returns null for a path with no asset, a blank object of the type is made
        /// here and cached under the path and type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + ":" + systemTypeInstance.FullName;
            Object o;
            if (!cache.TryGetValue(key, out o) || !o) cache[key] = o = Blank(systemTypeInstance, path.Substring(path.LastIndexOf('/') + 1));
            return o;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        // For the host: a GameObject it built (inactive) becomes the prefab at that path; it leaves the scene as an asset.
        public static void Add(string path, GameObject prefab)
        {
            GameObject.Collect(prefab.transform, g => { g.asset = true; GameObject.scene.Remove(g); PlayerLoop.behaviours.RemoveAll(b => b.go == g); });
            prefab.self = true;
            cache[path + ":" + typeof(GameObject).FullName] = prefab;
        }
        /// <summary>
        /// Always empty, whereas Unity returns every asset of the type found in the folder at the
        /// path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        /// <summary>
        /// Frees nothing and returns an operation that is already done; Unity unloads the assets no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        // A blank asset of the type: GameObjects and components live outside the scene like prefabs.
        internal static Object Blank(Type type, string name)
        {
            Object o;
            if (type == typeof(Object) || type == typeof(GameObject)) o = new GameObject(name, true);
            else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject(name, true).AddComponent(type);
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) o = (Object)Activator.CreateInstance(type, true);
            else
            {
                ConstructorInfo c = type.GetConstructors().OrderBy(x => x.GetParameters().Length).First();
                o = (Object)c.Invoke(c.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            }
            // Like an asset out of Unity's deserialiser, a project type's public string, array and List fields are empty, not null.
            if (type.Assembly != typeof(Object).Assembly)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (f.GetValue(o) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(o, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            o.name = name;
            return o;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.Message("Awake");
            o.Message("OnEnable");
            return o;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        void Message(string name)
        {
            MethodInfo m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) m.Invoke(this, null);
        }
    }
}

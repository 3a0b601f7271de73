// Stand-in for UnityEngine's Material and Shader (Unity 4.x API surface used by this project): a real property store.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        internal Shader() { }
        // Any named shader "exists"; the same name gives the same shader while it is alive.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!known.TryGetValue(name, out s) || !s)
            {
                s = new Shader();
                s.name = name;
                known[name] = s;
            }
            return s;
        }
    }

    // The stores are replaced on every write, never changed in place, so a memberwise copy is safe.
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        internal Renderer owner;

        internal Material() : this(Shader.Find("Diffuse")) { }
        public Material(Shader shader)
        {
            this.shader = shader;
            props["_Color"] = Color.white;
            props["_MainTex"] = null;
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            props = source.props;
        }
        // Unity 4 compiles shader source given as text; only the shader's name is kept here.
        public Material(string contents) : this(Shader.Find(ShaderName(contents)) ?? Shader.Find("Diffuse")) { }
        static string ShaderName(string contents)
        {
            int a = contents.IndexOf('"'), b = a < 0 ? -1 : contents.IndexOf('"', a + 1);
            return b > a ? contents.Substring(a + 1, b - a - 1) : null;
        }

        T Get<T>(string key, T fallback)
        {
            object v;
            return props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }
        void Put(string key, object value)
        {
            Dictionary<string, object> n = new Dictionary<string, object>(props);
            n[key] = value;
            props = n;
        }

        /// <summary>
        /// This is true only for _Color, _MainTex and keys written since, whatever the shader.
        /// Unity answers from the properties the shader declares.
        /// </summary>
        public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName); }
        public Color GetColor(string propertyName) { return Get(propertyName, new Color(0, 0, 0, 0)); }
        public void SetColor(string propertyName, Color color) { Put(propertyName, color); }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { Put(propertyName, value); }
        public Texture GetTexture(string propertyName) { Texture t = Get<Texture>(propertyName, null); return t ? t : null; }
        public void SetTexture(string propertyName, Texture texture) { Put(propertyName, texture); }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "\0offset", Vector2.zero); }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "\0scale", Vector2.one); }
        public void SetTextureScale(string propertyName, Vector2 scale) { Put(propertyName + "\0scale", scale); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void CopyPropertiesFromMaterial(Material mat) { props = mat.props; }
        /// <summary>
        /// Always true and nothing is set up, whereas Unity activates the given shader pass for
        /// drawing and can return false.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }
}

// Stand-in for UnityEngine's Mesh, MeshFilter, Renderer and MeshRenderer (Unity 4.x API surface used by this project).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Arrays are copied in and out like Unity's and never changed in place, so a memberwise copy is safe.
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Vector2[] uvs2 = new Vector2[0];
        int[][] subs = { new int[0] };
        Bounds box;

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(uvs2); } set { uvs2 = Copy(value); } }
        public int vertexCount { get { return verts.Length; } }
        public Bounds bounds { get { return box; } set { box = value; } }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in subs) all.AddRange(s);
                return all.ToArray();
            }
            // Unity rejects triangles whose indices reach past the vertex array and logs an error,
            // but this stub stores any indices as given. An out-of-range index only throws later,
            // when RecalculateNormals or a MeshCollider raycast reads it.
            set { subs = new int[][] { Copy(value) }; RecalculateBounds(); }
        }
        public int subMeshCount
        {
            get { return subs.Length; }
            set
            {
                int[][] n = new int[Math.Max(value, 0)][];
                for (int i = 0; i < n.Length; i++) n[i] = i < subs.Length ? subs[i] : new int[0];
                subs = n;
            }
        }
        public int[] GetTriangles(int submesh) { return Copy(subs[submesh]); }

        public void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; uvs2 = new Vector2[0];
            subs = new int[][] { new int[0] }; box = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { box = new Bounds(); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (Vector3 v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            box = new Bounds((min + max) * 0.5f, max - min);
        }

        // Each vertex gets the area-weighted mean of the face normals of the triangles that use it.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            foreach (int[] s in subs)
                for (int t = 0; t + 2 < s.Length; t += 3)
                {
                    Vector3 a = verts[s[t]];
                    Vector3 f = Vector3.Cross(verts[s[t + 1]] - a, verts[s[t + 2]] - a);
                    n[s[t]] += f; n[s[t + 1]] += f; n[s[t + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        internal Mesh Copy()
        {
            Mesh m = (Mesh)MemberwiseClone();
            m.name = name + " Instance";
            return m;
        }

        // World-space AABB of a local box under a transform matrix.
        internal static Bounds TransformBounds(Matrix4x4 m, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(m.MultiplyPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        bool owned;
        public Mesh sharedMesh { get { return shared; } set { shared = value; owned = false; } }
        // Like Unity, the first access to mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                // With no mesh assigned this returns null. Unity instead creates a new empty mesh,
                // assigns it to the filter and returns it.
                if (shared != null && !owned) { shared = shared.Copy(); owned = true; }
                return shared;
            }
            set { shared = value; owned = true; }
        }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;
        public int lightmapIndex = -1;
        public Vector4 lightmapTilingOffset = new Vector4(1, 1, 0, 0);

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; else mats = (Material[])mats.Clone(); mats[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        // Like Unity, reading material(s) replaces each material not made for this renderer by an instance of its own.
        public Material material
        {
            get { return mats.Length > 0 ? Own()[0] : null; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { return (Material[])Own().Clone(); }
            set { sharedMaterials = value; }
        }
        Material[] Own()
        {
            Material[] n = (Material[])mats.Clone();
            for (int i = 0; i < n.Length; i++)
                if (n[i] != null && n[i].owner != this)
                {
                    string name = n[i].name;
                    n[i] = new Material(n[i]);
                    n[i].name = name + " (Instance)";
                    n[i].owner = this;
                }
            return mats = n;
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                if (mf == null || mf.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds b = mf.sharedMesh.bounds;
                return Mesh.TransformBounds(transform.localToWorldMatrix, b.center, b.size);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}

// Stand-in for UnityEngine's Physics, RaycastHit and colliders (Unity 4.x API surface used by this project): real ray tests, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public int triangleIndex;
        public Vector2 textureCoord;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit h in Cast(origin, direction, distance, layerMask))
            {
                if (!found || h.distance < hitInfo.distance) hitInfo = h;
                found = true;
            }
            return found;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                // Triggers are always skipped here. Unity 4 raycasts hit trigger colliders by
                // default.
                if (!c || !c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy) continue;
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                RaycastHit h;
                if (c.Intersect(origin, dir, out h) && h.distance <= distance)
                {
                    h.collider = c;
                    hits.Add(h);
                }
            }
            return hits;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// Only BoxCollider and MeshCollider override this. Every other collider,
        /// CharacterController included, is never hit by a ray in this stub and has zero-size
        /// bounds. Unity tests and bounds every collider shape.
        /// </summary>
        internal virtual bool Intersect(Vector3 origin, Vector3 dir, out RaycastHit hit) { hit = new RaycastHit(); return false; }

        internal Bounds WorldBounds(Vector3 center, Vector3 size) { return Mesh.TransformBounds(transform.localToWorldMatrix, center, size); }
    }

    public class BoxCollider : Collider
    {
        Vector3 boxCenter, boxSize;
        bool sized;
        // Like Unity, a new box fits the mesh of the object it is added to (unit cube without one).
        void Fit()
        {
            // The box is fitted on first use of center or size, not when the component is added as
            // in Unity. A mesh assigned to the filter between adding the collider and that first
            // use is the one it fits.
            if (sized) return;
            sized = true;
            MeshFilter mf = GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null)
            {
                Bounds b = mf.sharedMesh.bounds;
                boxCenter = b.center;
                boxSize = b.size;
            }
            else boxSize = Vector3.one;
        }
        public Vector3 center { get { Fit(); return boxCenter; } set { Fit(); boxCenter = value; } }
        public Vector3 size { get { Fit(); return boxSize; } set { Fit(); boxSize = value; } }
        public override Bounds bounds { get { return WorldBounds(center, size); } }

        // Slab test in the object's local frame; the hit is mapped back to world space.
        internal override bool Intersect(Vector3 origin, Vector3 dir, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Matrix4x4 w2l = transform.worldToLocalMatrix, l2w = transform.localToWorldMatrix;
            Vector3 o = w2l.MultiplyPoint(origin), d = w2l.MultiplyVector(dir);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i];
                if (Mathf.Abs(di) < 1e-12f)
                {
                    if (oi < min[i] || oi > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - oi) / di, t2 = (max[i] - oi) / di;
                float s = -1;
                if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0 || axis < 0 || tmin < 0) return false;
            Vector3 local = o + d * tmin;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            hit.point = l2w.MultiplyPoint(local);
            hit.normal = w2l.transpose.MultiplyVector(n).normalized;
            hit.distance = Vector3.Distance(origin, hit.point);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        Mesh mesh;
        bool assigned;
        // Like Unity, an unassigned collider takes the mesh of the object's MeshFilter.
        public Mesh sharedMesh
        {
            get
            {
                // Unity takes the filter's mesh once, when the collider is added, and keeps it
                // until sharedMesh is set again. This stub looks the mesh up on every read, and a
                // raycast reads the mesh's current vertices. So later edits to the filter or its
                // mesh change the hits at once here, but not in Unity.
                if (assigned) return mesh;
                MeshFilter mf = GetComponent<MeshFilter>();
                return mf != null ? mf.sharedMesh : null;
            }
            set { mesh = value; assigned = true; }
        }
        public override Bounds bounds
        {
            get
            {
                Mesh m = sharedMesh;
                if (m == null) return base.bounds;
                Bounds b = m.bounds;
                return WorldBounds(b.center, b.size);
            }
        }

        // Moller-Trumbore against every triangle in world space; like Unity, only front faces
        // (clockwise seen from the ray) are hit.
        internal override bool Intersect(Vector3 origin, Vector3 dir, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Mesh m = sharedMesh;
            if (m == null) return false;
            Vector3[] lv = m.vertices;
            int[] tris = m.triangles;
            Vector2[] uv = m.uv;
            Matrix4x4 l2w = transform.localToWorldMatrix;
            Vector3[] v = new Vector3[lv.Length];
            for (int i = 0; i < lv.Length; i++) v[i] = l2w.MultiplyPoint(lv[i]);
            float best = float.PositiveInfinity;
            for (int t = 0; t + 2 < tris.Length; t += 3)
            {
                Vector3 a = v[tris[t]], e1 = v[tris[t + 1]] - a, e2 = v[tris[t + 2]] - a;
                Vector3 p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                if (det < 1e-12f) continue;
                float inv = 1 / det;
                Vector3 s = origin - a;
                float bu = Vector3.Dot(s, p) * inv;
                if (bu < 0 || bu > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float bv = Vector3.Dot(dir, q) * inv;
                if (bv < 0 || bu + bv > 1) continue;
                float dist = Vector3.Dot(e2, q) * inv;
                if (dist < 0 || dist >= best) continue;
                best = dist;
                hit.distance = dist;
                hit.point = origin + dir * dist;
                hit.normal = Vector3.Cross(e1, e2).normalized;
                hit.triangleIndex = t / 3;
                hit.textureCoord = uv != null && uv.Length == lv.Length
                    ? uv[tris[t]] * (1 - bu - bv) + uv[tris[t + 1]] * bu + uv[tris[t + 2]] * bv
                    : Vector2.zero;
            }
            return best < float.PositiveInfinity;
        }
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        // No collision world: the motion is applied as is.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            return CollisionFlags.None;
        }
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }
}

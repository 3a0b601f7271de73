// Stand-in for UnityEngine's Transform (Unity 4.x API surface used by this project): a real hierarchy with local and world poses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform par;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        bool changed = true;

        internal void CopyLocal(Transform src, Transform parent)
        {
            lp = src.lp; lr = src.lr; ls = src.ls;
            par = parent;
            if (parent != null) parent.children.Add(this);
        }
        void Changed() { changed = true; foreach (Transform c in children) c.Changed(); }
        public bool hasChanged { get { return changed; } set { changed = value; } }

        public Transform parent
        {
            get { return par; }
            set
            {
                if (value == par) return;
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                List<KeyValuePair<GameObject, bool>> before = GameObject.ActiveStates(this);
                if (par != null) par.children.Remove(this);
                par = value;
                if (value != null) value.children.Add(this);
                position = pos;
                rotation = rot;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                GameObject.Notify(before);
            }
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        public Transform root { get { return par == null ? this : par.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public Vector3 localPosition { get { return lp; } set { lp = value; Changed(); } }
        public Quaternion localRotation { get { return lr; } set { lr = value; Changed(); } }
        public Vector3 localScale { get { return ls; } set { ls = value; Changed(); } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return par == null ? lp : par.localToWorldMatrix.MultiplyPoint3x4(lp); }
            set { localPosition = par == null ? value : par.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return par == null ? lr : par.rotation * lr; }
            set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(rotation), Vector3.one) * localToWorldMatrix;
                return new Vector3(m.m00, m.m11, m.m22);
            }
        }
        public Matrix4x4 localToWorldMatrix
        {
            get { Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls); return par == null ? m : par.localToWorldMatrix * m; }
        }
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Div(1, ls.x), Div(1, ls.y), Div(1, ls.z)))
                    * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(lr), Vector3.one) * Matrix4x4.TRS(-lp, Quaternion.identity, Vector3.one);
                return par == null ? m : m * par.worldToLocalMatrix;
            }
        }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self) { Turn(Quaternion.Euler(eulerAngles), relativeTo); }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Turn(Quaternion.Euler(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }
        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        // Unity 4's obsolete forms: the angle is in radians, about a world (RotateAround) or local (RotateAroundLocal) axis.
        public void RotateAround(Vector3 axis, float angle) { Turn(Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis), Space.World); }
        public void RotateAroundLocal(Vector3 axis, float angle) { Turn(Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis), Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        internal override void DestroyNow() { Debug.LogError("Destroying the transform component of a GameObject is not allowed."); }
    }
}

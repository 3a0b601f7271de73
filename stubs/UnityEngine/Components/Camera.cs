// Stand-in for UnityEngine's Camera (Unity 4.x API surface used by this project): real projection, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float customAspect = -1;
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);

        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
        public float aspect
        {
            get { return customAspect > 0 ? customAspect : (pixelHeight > 0 ? pixelWidth / pixelHeight : 1); }
            set { customAspect = value; }
        }

        // The normalized rect clamped to the unit square, scaled to the target size.
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                float x0 = Mathf.Clamp01(rect.x), y0 = Mathf.Clamp01(rect.y);
                float x1 = Mathf.Clamp01(rect.x + rect.width), y1 = Mathf.Clamp01(rect.y + rect.height);
                return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
            }
        }
        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }

        static List<Camera> Enabled()
        {
            List<Camera> list = new List<Camera>();
            foreach (Object o in FindObjectsOfType(typeof(Camera)))
            {
                Camera c = (Camera)o;
                if (c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
            }
            return list;
        }
        public static Camera main
        {
            get
            {
                foreach (Camera c in Enabled()) if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera[] allCameras { get { return Enabled().ToArray(); } }
        /// <summary>
        /// Nothing here assigns it during Render, whereas Unity sets it to the camera that is
        /// rendering.
        /// </summary>
        public static Camera current { get; internal set; }
        /// <summary>
        /// Does nothing, where Unity renders the camera's view into its target.
        /// </summary>
        public void Render() { }

        Quaternion Rot { get { return transform.rotation; } }
        Vector3 Pos { get { return transform.position; } }
        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Camera space here is Unity's view direction: +z forward, distances along z in world units.
        Vector3 ViewportToLocal(Vector3 v)
        {
            float nx = v.x * 2 - 1, ny = v.y * 2 - 1;
            float hh = orthographic ? orthographicSize : v.z * TanHalf;
            return new Vector3(nx * hh * aspect, ny * hh, v.z);
        }
        Vector3 LocalToViewport(Vector3 l)
        {
            float hh = orthographic ? orthographicSize : l.z * TanHalf;
            return new Vector3((l.x / (hh * aspect) + 1) * 0.5f, (l.y / hh + 1) * 0.5f, l.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            return LocalToViewport(Quaternion.Inverse(Rot) * (position - Pos));
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return Pos + Rot * ViewportToLocal(position);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? Rot * Vector3.forward : origin - Pos;
            return new Ray(origin, dir);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}

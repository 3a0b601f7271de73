// The stand-in's own player loop (not a Unity type): the host runs frames with PlayerLoop.Step; also Unity's Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal sealed class Call { internal MonoBehaviour owner; internal string method; internal float due, repeat; }
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

        // One frame: Start, fixed-update waits, Update, coroutines, Invoke (so an Invoke(name, 0) made by a resumed coroutine
        // runs in the same frame, like Unity's delayed calls), LateUpdate, OnGUI, end-of-frame waits, destroys, level load.
        public static void Step()
        {
            GameObject.scene.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Time.frameCount++;
            // Each frame advances a fixed 0.02 seconds times timeScale, unlike Unity, where
            // deltaTime is the measured length of the previous frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.started && Ready(b)) { b.started = true; b.Call("Start"); }
            // No FixedUpdate message is ever sent; this phase only resumes WaitForFixedUpdate
            // waits, at most once per frame, whereas Unity calls FixedUpdate on its own fixed
            // timestep, possibly several times or not at all in a frame.
            Resume(0);
            Mouse();
            Send("Update");
            Resume(1);
            foreach (Call c in invokes.ToArray())
            {
                if (!invokes.Contains(c) || c.due > Time.time) continue;
                if (c.repeat < 0) invokes.Remove(c); else c.due += Math.Max(c.repeat, 0.0001f);
                if (c.owner) c.owner.Call(c.method); else invokes.Remove(c);
            }
            Send("LateUpdate");
            // OnGUI gets one call per frame, whereas Unity calls it several times a frame, once
            // for each GUI event such as layout and repaint.
            Send("OnGUI");
            Resume(2);
            foreach (KeyValuePair<Object, float> kv in pendingDestroy.ToArray())
                if (kv.Value <= Time.time) { pendingDestroy.Remove(kv); Object.DestroyImmediate(kv.Key); }
            Application.FinishFrame();
            Input.FinishFrame();
        }

        public static int pendingCoroutines { get { return routines.FindAll(c => !c.done && c.owner).Count; } }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Step();
            return done();
        }

        // Destroys every object without messages and clears the loop, time, input and application state (for tests).
        public static void Reset()
        {
            foreach (GameObject g in GameObject.scene) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
            GameObject.scene.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            hover = pressed = null;
            Input.Reset();
            LayerMask.Reset();
            Application.Reset();
            Resources.cache.Clear();
        }

        static GameObject hover, pressed;
        static readonly string[] mouseMessages = { "OnMouseEnter", "OnMouseOver", "OnMouseExit", "OnMouseDown", "OnMouseDrag", "OnMouseUp", "OnMouseUpAsButton" };
        // OnMouse* messages go to the object whose collider is under the mouse, through the topmost camera that hits one.
        static void Mouse()
        {
            if (!behaviours.Exists(b => Array.Exists(mouseMessages, m => b.Handles(m)))) return;
            GameObject hit = null;
            Camera[] cams = Camera.allCameras;
            Array.Sort(cams, (a, b) => b.depth.CompareTo(a.depth));
            foreach (Camera cam in cams)
            {
                RaycastHit h;
                if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out h, Mathf.Infinity, cam.cullingMask & ~4)) { hit = h.collider.gameObject; break; }
            }
            if (hover != hit)
            {
                if (hover) hover.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                hover = hit;
                if (hit) hit.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
            if (hit) hit.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            if (hit && Input.GetMouseButtonDown(0)) { pressed = hit; hit.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }
            if (pressed && Input.GetMouseButton(0)) pressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            if (pressed && Input.GetMouseButtonUp(0))
            {
                pressed.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (pressed == hit) pressed.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                pressed = null;
            }
        }

        static bool Ready(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy; }
        static void Send(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Ready(b)) b.Call(message);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { Finish(c); return; }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                Finish(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            WaitForSeconds s = c.wait as WaitForSeconds;
            if (s != null) c.until = Time.time + s.seconds;
            IEnumerator nested = c.wait as IEnumerator;
            if (nested != null) c.wait = Start(c.owner, nested, null);
        }
        // A coroutine waiting on a finished one goes on at once, like Unity.
        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (Coroutine p in routines.ToArray()) if (!p.done && p.wait == c && p.owner) Advance(p);
        }
        // phase 0: fixed update, 1: after Update, 2: end of frame.
        static void Resume(int phase)
        {
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.owner && Waited(c, phase)) Advance(c);
            routines.RemoveAll(c => c.done || !c.owner);
        }
        static bool Waited(Coroutine c, int phase)
        {
            object w = c.wait;
            if (w is WaitForFixedUpdate) return phase == 0 && Time.frameCount > c.frame;
            if (w is WaitForEndOfFrame) return phase == 2;
            if (phase != 1 || Time.frameCount <= c.frame) return false;
            if (w is WaitForSeconds) return Time.time >= c.until;
            if (w is WWW) return ((WWW)w).Finish();
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).done;
            return true;
        }

        internal static Type FindType(string name)
        {
            Type t = typeof(Object).Assembly.GetType("UnityEngine." + name);
            if (t != null) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type x in types) if (x != null && (x.Name == name || x.FullName == name)) return x;
            }
            return null;
        }
    }

    public sealed class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }
}

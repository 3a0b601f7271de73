// Stand-in for UnityEngine's legacy Animation, AnimationClip, AnimationState and AnimationEvent (Unity 4.x API surface used by this project): state only, clips are not sampled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "";
    }

    public sealed class AnimationClip : Object
    {
        internal readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public WrapMode wrapMode;
        public float frameRate = 60;

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            string key = relativePath + "|" + type.Name + "|" + propertyName;
            if (curve == null) curves.Remove(key); else curves[key] = curve;
        }
        public void ClearCurves() { curves.Clear(); }
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
        /// <summary>
        /// Empty: Unity realigns the clip's rotation keys here so that interpolation does not flip
        /// between equivalent quaternions.
        /// </summary>
        public void EnsureQuaternionContinuity() { }
        // The time of the last key of any curve (or event).
        public float length
        {
            get
            {
                float l = 0;
                foreach (AnimationCurve c in curves.Values)
                    if (c.length > 0) l = Math.Max(l, c[c.length - 1].time);
                foreach (AnimationEvent e in events) l = Math.Max(l, e.time);
                return l;
            }
        }
    }

    public sealed class AnimationState
    {
        internal float startTime;
        internal bool playing;
        public string name;
        public AnimationClip clip;
        public float speed = 1;
        public WrapMode wrapMode;
        /// <summary>
        /// Stays where Play, Stop or the time setter left it while the state plays, whereas Unity's
        /// AnimationState.time advances each frame.
        /// </summary>
        internal float t;
        internal bool positioned;
        // A time set before Play is where Play starts (as "normalizedTime = 1; speed = -1; Play" plays backwards).
        public float time { get { return t; } set { t = value; positioned = true; } }
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
        internal WrapMode Wrap { get { return wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode; } }
        // A clip that neither loops nor clamps forever stops once its length has run, by Time.time.
        internal bool IsPlaying
        {
            get
            {
                if (!playing) return false;
                WrapMode m = Wrap;
                if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever || speed == 0) return true;
                if (Time.time - startTime >= length / Math.Abs(speed)) playing = false;
                return playing;
            }
        }
    }

    public sealed class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public AnimationCullingType cullingType;

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null) { s = new AnimationState(); s.name = newName; states.Add(s); }
            s.clip = clip;
            if (this.clip == null) this.clip = clip;
        }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
        public bool isPlaying { get { return states.Exists(s => s.IsPlaying); } }

        // Playing restarts at the clip start when going forward, at its end when speed is negative, unless a time was set.
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in states) o.playing = false;
            s.playing = true;
            // This rewinds a state that is already playing. Unity leaves an animation that is
            // already playing where it is and only stops the others.
            s.startTime = Time.time;
            if (!s.positioned) s.t = s.speed < 0 ? s.length : 0;
            s.positioned = false;
            return true;
        }
        public bool Play()
        {
            AnimationState s = clip != null ? states.Find(x => x.clip == clip) : null;
            return s != null && Play(s.name);
        }
        public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.t = 0; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.playing = false; s.t = 0; } }
    }
}

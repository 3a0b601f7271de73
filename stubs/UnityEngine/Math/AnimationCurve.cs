// Stand-in for UnityEngine's AnimationCurve and Keyframe (Unity 4.x API surface used by this project).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // Keys are kept sorted by time; outside the keys the curve holds the end values.
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value);
                m_Keys.Sort((p, q) => p.time.CompareTo(q.time));
            }
        }

        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }


        /// <summary>
        /// Unity can also loop or ping-pong outside the keys through preWrapMode and postWrapMode.
        /// Here there is no such setting, so the ends always hold.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            if (time >= m_Keys[n - 1].time)
            {
                return m_Keys[n - 1].value;
            }
            int i = 1;
            while (m_Keys[i].time < time)
            {
                i++;
            }
            Keyframe k0 = m_Keys[i - 1];
            Keyframe k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            // Cubic Hermite on the segment, tangents scaled to its length.
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }

        // Sets both tangents of the key to one slope, from the slopes of the segments beside it:
        // weight 0 takes their plain mean, weight 1 favours the shorter segment.
        public void SmoothTangents(int index, float weight)
        {
            int n = m_Keys.Count;
            Keyframe k = m_Keys[index];
            float tangent = 0f;
            if (n > 1)
            {
                if (index == 0)
                {
                    tangent = Slope(0, 1);
                }
                else if (index == n - 1)
                {
                    tangent = Slope(n - 2, n - 1);
                }
                else
                {
                    float dtIn = k.time - m_Keys[index - 1].time;
                    float dtOut = m_Keys[index + 1].time - k.time;
                    float wIn = Mathf.Lerp(0.5f, dtOut / (dtIn + dtOut), weight);
                    tangent = Slope(index - 1, index) * wIn + Slope(index, index + 1) * (1f - wIn);
                }
            }
            k.inTangent = tangent;
            k.outTangent = tangent;
            m_Keys[index] = k;
        }

        float Slope(int i, int j)
        {
            float dt = m_Keys[j].time - m_Keys[i].time;
            return dt == 0f ? 0f : (m_Keys[j].value - m_Keys[i].value) / dt;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, t, t), new Keyframe(timeEnd, valueEnd, t, t));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}

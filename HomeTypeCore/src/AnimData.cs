// HomeTypeCore.AnimData: one camera-viewport or transform animation that AnimManager steps once a frame.
using UnityEngine;

namespace HomeTypeCore
{
    public class AnimData
    {
        // Seconds that a move, turn or viewport change takes.
        private const float Duration = 0.5f;

        public string name;
        public string type;

        // Viewport animation of camera from startRect to endRect; interval is its progress, 0 to 1.
        public Camera camera;
        public Rect startRect;
        public Rect endRect;
        public float interval;

        // Transform animation of targetTransform; endp/endq turn 1 when the position/rotation has arrived.
        public Transform targetTransform;
        public Vector3 startPositions;
        public Vector3 endPositions;
        public Quaternion startRotation;
        public Quaternion endRotation;
        public int endp;
        public int endq;

        private float positionTime;
        private float rotationTime;

        public Rect GetRect()
        {
            interval = Step(interval);
            float t = Ease(interval);
            return new Rect(Mathf.Lerp(startRect.x, endRect.x, t), Mathf.Lerp(startRect.y, endRect.y, t),
                Mathf.Lerp(startRect.width, endRect.width, t), Mathf.Lerp(startRect.height, endRect.height, t));
        }

        public Vector3 GetPosition()
        {
            positionTime = Step(positionTime);
            endp = positionTime >= 1f ? 1 : 0;
            return Vector3.Lerp(startPositions, endPositions, Ease(positionTime));
        }

        public Quaternion GetRotation()
        {
            rotationTime = Step(rotationTime);
            endq = rotationTime >= 1f ? 1 : 0;
            return Quaternion.Lerp(startRotation, endRotation, Ease(rotationTime));
        }

        private static float Step(float t)
        {
            return Mathf.Min(1f, t + Time.deltaTime / Duration);
        }

        // Starts and ends gently: 0.5 gives 0.5, 0.25 gives 0.156.
        private static float Ease(float t)
        {
            return t * t * (3f - 2f * t);
        }
    }
}

// Stand-in for UnityEngine's Random (Unity 4.x API surface used by this project).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        public static float value { get { return (float)rng.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }

        // max is exclusive; min comes back when the range is empty.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}

// Stand-in for Unity's Random: a plain static random source with the members this project calls.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        // Random float in [0, 1], both ends inclusive.
        public static float value
        {
            get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        // min inclusive, max exclusive; returns min when equal; swapped range when min > max.
        public static int Range(int min, int max)
        {
            if (min < max) return rng.Next(min, max);
            if (min == max) return min;
            return (int)(min - rng.NextInt64(0, (long)min - max));
        }

        // min and max both inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}

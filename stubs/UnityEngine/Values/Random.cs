// Stand-in for the Unity engine (UnityEngine): Random, a seeded xorshift128 generator (fixed default seed, so runs repeat). Not the real engine.
namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static Random() { InitState(0); }

        /// <summary>Restarts the sequence from a seed.</summary>
        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
        }

        // A float in 0..1, both ends included.
        static float value => (Next() & 0x7FFFFFu) / 8388607f;

        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>An int in min..max-1 (min when max &lt;= min).</summary>
        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
    }
}

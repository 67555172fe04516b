// Stand-in for the Unity engine's Random: a seedable generator (xorshift), so that runs repeat exactly.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int seedValue;
        static ulong state = Mix(0);

        // The seed the sequence started from; setting it restarts the sequence. Default 0.
        public static int seed
        {
            get { return seedValue; }
            set { seedValue = value; state = Mix(value); }
        }

        static ulong Mix(int s)
        {
            ulong z = (ulong)(uint)s + 0x9E3779B97F4A7C15UL;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            z ^= z >> 31;
            return z == 0 ? 0x2545F4914F6CDD1DUL : z;
        }

        static uint Next()
        {
            state ^= state << 13;
            state ^= state >> 7;
            state ^= state << 17;
            return (uint)(state >> 32);
        }

        // 0..1, both ends included.
        public static float value { get { return (float)(Next() / (double)uint.MaxValue); } }

        // min..max, both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min..max-1; max itself is never returned. min when both are equal.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min > max) return (int)(max + 1L + Below((uint)((long)min - max)));
            return (int)(min + Below((uint)((long)max - min)));
        }

        static long Below(uint n) { return (long)(((ulong)Next() * n) >> 32); }

        // A point inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}

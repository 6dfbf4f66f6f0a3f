// Stand-in for the Unity engine: UnityEngine.Random. An xorshift128 generator, seeded from the clock at start.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint _x;
        private static uint _y;
        private static uint _z;
        private static uint _w;

        static Random()
        {
            Seed(Environment.TickCount);
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFF) / 8388607f; }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        // An int in [min, max), max excluded; min when the range is empty; max and min swapped when max is smaller.
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (max < min)
            {
                return max + (int)(NextUInt() % (ulong)((long)min - max)) + 1;
            }
            return min + (int)(NextUInt() % (ulong)((long)max - min));
        }

        // A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        private static void Seed(int seed)
        {
            // Spread one int over the four words of state (multipliers as in Mersenne Twister's seeding).
            _x = (uint)seed;
            _y = _x * 1812433253u + 1u;
            _z = _y * 1812433253u + 1u;
            _w = _z * 1812433253u + 1u;
        }

        private static uint NextUInt()
        {
            uint t = _x ^ (_x << 11);
            _x = _y;
            _y = _z;
            _z = _w;
            _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
            return _w;
        }
    }
}

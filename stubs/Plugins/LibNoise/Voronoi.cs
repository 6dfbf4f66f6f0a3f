// Stand-in for the LibNoise.Unity library: LibNoise.Unity.Generator.Voronoi, cells around random seed points, each cell with its own value.
using System;

namespace LibNoise.Unity.Generator
{
    public class Voronoi : ModuleBase
    {
        private const double Sqrt3 = 1.7320508075688772;

        private readonly double _frequency;
        private readonly double _displacement;
        private readonly int _seed;
        private readonly bool _distance;

        public Voronoi(double frequency, double displacement, int seed, bool distance)
        {
            _frequency = frequency;
            _displacement = displacement;
            _seed = seed;
            _distance = distance;
        }

        internal override double GetValue(double x, double y, double z)
        {
            x *= _frequency;
            y *= _frequency;
            z *= _frequency;
            int xi = CoherentNoise.Floor(x);
            int yi = CoherentNoise.Floor(y);
            int zi = CoherentNoise.Floor(z);

            // One seed point lies somewhere in each unit cube; the nearest one names the cell. Points of cubes two
            // steps away are at least 1 away, so the 27 nearest cubes are enough when a point within 1 is found.
            var nearest = new Nearest(x, y, z);
            Search(ref nearest, xi, yi, zi, 1);
            if (nearest.DistanceSquared > 1.0)
            {
                Search(ref nearest, xi, yi, zi, 2);
            }

            double value = 0.0;
            if (_distance)
            {
                value = Math.Sqrt(nearest.DistanceSquared) * Sqrt3 - 1.0;
            }
            return value + _displacement * CoherentNoise.ValueNoise(nearest.CellX, nearest.CellY, nearest.CellZ, unchecked(_seed + 1));
        }

        private void Search(ref Nearest nearest, int xi, int yi, int zi, int range)
        {
            for (int cz = zi - range; cz <= zi + range; cz++)
            {
                for (int cy = yi - range; cy <= yi + range; cy++)
                {
                    for (int cx = xi - range; cx <= xi + range; cx++)
                    {
                        uint h = CoherentNoise.Hash(cx, cy, cz, _seed);
                        // Each seed point lies within its own cube, at the hash scaled into [0, 1)
                        // on each axis. LibNoise offsets its points from the cube corner by value
                        // noise in [-1, 1], so for the same seed its cells differ.
                        double dx = cx + Unit(h) - nearest.X;
                        h = CoherentNoise.Mix(h);
                        double dy = cy + Unit(h) - nearest.Y;
                        h = CoherentNoise.Mix(h);
                        double dz = cz + Unit(h) - nearest.Z;
                        double dist = dx * dx + dy * dy + dz * dz;
                        if (dist < nearest.DistanceSquared)
                        {
                            nearest.DistanceSquared = dist;
                            nearest.CellX = cx;
                            nearest.CellY = cy;
                            nearest.CellZ = cz;
                        }
                    }
                }
            }
        }

        private static double Unit(uint hash)
        {
            return hash / 4294967296.0;
        }

        private struct Nearest
        {
            public readonly double X;
            public readonly double Y;
            public readonly double Z;
            public double DistanceSquared;
            public int CellX;
            public int CellY;
            public int CellZ;

            public Nearest(double x, double y, double z)
            {
                X = x;
                Y = y;
                Z = z;
                DistanceSquared = double.MaxValue;
                CellX = 0;
                CellY = 0;
                CellZ = 0;
            }
        }
    }
}

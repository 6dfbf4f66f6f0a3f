// Stand-in for the LibNoise.Unity library: the lattice noise functions (hashing, value noise and gradient noise) behind the generator modules.
using System;

namespace LibNoise.Unity
{
    /// <summary>
    /// The hash, gradient table and final scale are this stub's own and not LibNoise's, so a given
    /// seed and point give other values than the library does.
    /// </summary>
    internal static class CoherentNoise
    {
        private const int GradientCount = 256;
        private static readonly double[] _gradients = BuildGradients();

        // A hash of a lattice point and a seed, well mixed in every bit.
        public static uint Hash(int x, int y, int z, int seed)
        {
            unchecked
            {
                uint h = Mix((uint)seed ^ 0x9E3779B9u);
                h = Mix(h ^ ((uint)x * 0x8DA6B343u));
                h = Mix(h ^ ((uint)y * 0xD8163841u));
                h = Mix(h ^ ((uint)z * 0xCB1AB31Fu));
                return h;
            }
        }

        // A value in [-1, 1] fixed for each lattice point and seed.
        public static double ValueNoise(int x, int y, int z, int seed)
        {
            return Hash(x, y, z, seed) / (double)uint.MaxValue * 2.0 - 1.0;
        }

        // Gradient (Perlin) noise: a random unit gradient at each lattice point, blended smoothly; about [-1, 1].
        public static double GradientNoise(double x, double y, double z, int seed, QualityMode quality)
        {
            int x0 = Floor(x);
            int y0 = Floor(y);
            int z0 = Floor(z);
            double fx = x - x0;
            double fy = y - y0;
            double fz = z - z0;
            double sx = Curve(fx, quality);
            double sy = Curve(fy, quality);
            double sz = Curve(fz, quality);

            double n000 = Corner(x0, y0, z0, fx, fy, fz, seed);
            double n100 = Corner(x0 + 1, y0, z0, fx - 1, fy, fz, seed);
            double n010 = Corner(x0, y0 + 1, z0, fx, fy - 1, fz, seed);
            double n110 = Corner(x0 + 1, y0 + 1, z0, fx - 1, fy - 1, fz, seed);
            double n001 = Corner(x0, y0, z0 + 1, fx, fy, fz - 1, seed);
            double n101 = Corner(x0 + 1, y0, z0 + 1, fx - 1, fy, fz - 1, seed);
            double n011 = Corner(x0, y0 + 1, z0 + 1, fx, fy - 1, fz - 1, seed);
            double n111 = Corner(x0 + 1, y0 + 1, z0 + 1, fx - 1, fy - 1, fz - 1, seed);

            double nx00 = Lerp(n000, n100, sx);
            double nx10 = Lerp(n010, n110, sx);
            double nx01 = Lerp(n001, n101, sx);
            double nx11 = Lerp(n011, n111, sx);
            double nxy0 = Lerp(nx00, nx10, sy);
            double nxy1 = Lerp(nx01, nx11, sy);

            // The largest value unit gradients can reach is sqrt(3)/2; scale it to 1.
            return Lerp(nxy0, nxy1, sz) * 1.1547005383792515;
        }

        public static int Floor(double value)
        {
            return (int)Math.Floor(value);
        }

        public static uint Mix(uint h)
        {
            unchecked
            {
                h ^= h >> 16;
                h *= 0x7FEB352Du;
                h ^= h >> 15;
                h *= 0x846CA68Bu;
                h ^= h >> 16;
                return h;
            }
        }

        private static double Corner(int ix, int iy, int iz, double dx, double dy, double dz, int seed)
        {
            int index = (int)(Hash(ix, iy, iz, seed) % GradientCount) * 3;
            return _gradients[index] * dx + _gradients[index + 1] * dy + _gradients[index + 2] * dz;
        }

        private static double Curve(double t, QualityMode quality)
        {
            switch (quality)
            {
                case QualityMode.Low:
                    return t;
                case QualityMode.Medium:
                    return t * t * (3.0 - 2.0 * t);
                default:
                    return t * t * t * (t * (t * 6.0 - 15.0) + 10.0);
            }
        }

        private static double Lerp(double a, double b, double t)
        {
            return a + (b - a) * t;
        }

        // Unit vectors spread evenly over the sphere (a golden-angle spiral); the hash of a lattice point picks one.
        private static double[] BuildGradients()
        {
            var gradients = new double[GradientCount * 3];
            double goldenAngle = Math.PI * (3.0 - Math.Sqrt(5.0));
            for (int i = 0; i < GradientCount; i++)
            {
                double z = 1.0 - (2.0 * i + 1.0) / GradientCount;
                double r = Math.Sqrt(1.0 - z * z);
                double phi = goldenAngle * i;
                gradients[i * 3] = r * Math.Cos(phi);
                gradients[i * 3 + 1] = r * Math.Sin(phi);
                gradients[i * 3 + 2] = z;
            }
            return gradients;
        }
    }
}

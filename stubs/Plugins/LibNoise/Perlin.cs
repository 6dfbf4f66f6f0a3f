// Stand-in for the LibNoise.Unity library: LibNoise.Unity.Generator.Perlin, fractal gradient noise summed over octaves.
namespace LibNoise.Unity.Generator
{
    public class Perlin : ModuleBase
    {
        private readonly double _frequency;
        private readonly double _lacunarity;
        private readonly double _persistence;
        private readonly int _octaveCount;
        private readonly int _seed;
        private readonly QualityMode _quality;

        public Perlin(double frequency, double lacunarity, double persistence, int octaves, int seed, QualityMode quality)
        {
            _frequency = frequency;
            _lacunarity = lacunarity;
            _persistence = persistence;
            _octaveCount = octaves;
            _seed = seed;
            _quality = quality;
        }

        internal override double GetValue(double x, double y, double z)
        {
            double value = 0.0;
            double amplitude = 1.0;
            x *= _frequency;
            y *= _frequency;
            z *= _frequency;
            for (int octave = 0; octave < _octaveCount; octave++)
            {
                // For any given seed, the values differ from LibNoise's, because this stub's
                // gradient noise uses its own hash and gradient table.
                value += CoherentNoise.GradientNoise(x, y, z, unchecked(_seed + octave), _quality) * amplitude;
                x *= _lacunarity;
                y *= _lacunarity;
                z *= _lacunarity;
                amplitude *= _persistence;
            }
            return value;
        }
    }
}

// Stand-in for the LibNoise.Unity library: LibNoise.Unity.Noise2D, a map of noise values sampled from a module over a rectangle.
namespace LibNoise.Unity
{
    public class Noise2D
    {
        private readonly int _width;
        private readonly int _height;
        private readonly ModuleBase _generator;
        private readonly float[,] _data;

        public Noise2D(int width, int height, ModuleBase generator)
        {
            _width = width;
            _height = height;
            _generator = generator;
            _data = new float[width, height];
        }

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        public float this[int x, int y]
        {
            get { return _data[x, y]; }
        }

        // Samples the module on the plane y = 0: x runs from left to right over the width, z from top to bottom over the height.
        public void GeneratePlanar(double left, double right, double top, double bottom)
        {
            double xStep = (right - left) / _width;
            double zStep = (bottom - top) / _height;
            for (int x = 0; x < _width; x++)
            {
                double px = left + x * xStep;
                for (int y = 0; y < _height; y++)
                {
                    _data[x, y] = (float)_generator.GetValue(px, 0.0, top + y * zStep);
                }
            }
        }
    }
}

/*
 * Produces a square height field in 0..1 from summed Perlin and Voronoi noise, shaped by the red
 * channel of an island texture and softened by checkerboard smoothing. Calculating is a coroutine.
 * Only the noise runs on a low-priority worker thread, polled once per frame, and the mask
 * multiply and the smoothing passes run on the caller's thread once it ends. GetHeights returns
 * null until a Calculating run has been iterated to completion.
 */
using LibNoise.Unity;
using LibNoise.Unity.Generator;
using LibNoise.Unity.Operator;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace IslandGeneration
{
    public class IslandHeightsGenerator : MonoBehaviour
    {
        [SerializeField] private Texture2D _islandForm;
        [SerializeField] private int _seed = 1;
        [SerializeField] private float _frequency = 1.0f;
        [SerializeField] private float _lacunarity = 1.0f;
        [SerializeField] private float _persistance = 0.25f;
        [SerializeField] private int _octaves = 2;
        [SerializeField] private float _displacement = 1.0f;
        [SerializeField] private int _smooth = 3;

        private float[,] _heights;

        public float[,] GetHeights() => _heights;

        public IEnumerator Calculating()
        {
            float[,] heights = new float[0, 0];
            // Read before the thread starts, so the worker touches only float arrays; GetPixel
            // needs a readable texture.
            float[,] forms = GetIslandForm(_islandForm);

            Thread calculateInThread = new Thread(() => Calculate(out heights));
            calculateInThread.Priority = System.Threading.ThreadPriority.Lowest;
            calculateInThread.Start();

            while (calculateInThread.IsAlive)
            {
                yield return null;
            }

            // When the form texture is not 256 by 256, Multiply hands back the noise array itself
            // and no mask is applied.
            heights = Multiply(heights, forms);

            bool isSmooth = false;
            // Passes alternate their starting colour (true, false, true), so successive passes
            // average the two halves of the checkerboard.
            for (int a = 0; a < _smooth; a++)
            {
                isSmooth = !isSmooth;
                heights = Smooth(heights, isSmooth);
            }

            _heights = heights;
        }

        private float[,] Multiply(float[,] a, float[,] b)
        {
            if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            {
                return a;
            }

            float[,] heights = new float[a.GetLength(0), a.GetLength(1)];

            for (int y = 0; y < a.GetLength(1); y++)
            {
                for (int x = 0; x < a.GetLength(0); x++)
                {
                    heights[x, y] = a[x, y] * b[x, y];
                }
            }
            return heights;
        }

        private float[,] Smooth(float[,] values, bool isSmooth)
        {
            // No copy is made: smoothing writes straight into the caller's array, and cells at x -
            // 1 and y - 1 may already hold averaged values when read.
            float[,] heights = values;

            for (int y = 1; y < heights.GetLength(1) - 1; y++)
            {
                // Flips once per row and once per cell. A row of 256 has 254 inner cells, an even
                // count, so each row starts opposite the previous one and the averaged cells form
                // a checkerboard. Border rows and columns stay unchanged.
                isSmooth = !isSmooth;
                for (int x = 1; x < heights.GetLength(0) - 1; x++)
                {
                    if (isSmooth)
                        heights[x, y] = (heights[x - 1, y] + heights[x + 1, y] + heights[x, y] + heights[x, y + 1] + heights[x, y - 1]) / 5;
                    isSmooth = !isSmooth;
                }
            }

            return heights;
        }

        private void Calculate(out float[,] heightsOut)
        {
            Noise2D noiseMap = GetNoizeMap(256, _seed, _frequency, _lacunarity, _persistance, _octaves, _displacement);
            heightsOut = CalculateHeights(noiseMap);
        }

        private float[,] GetIslandForm(Texture2D islandForm)
        {
            float[,] heights = new float[islandForm.width, islandForm.height];
            for (int y = 0; y < islandForm.height; y++)
            {
                for (int x = 0; x < islandForm.width; x++)
                {
                    heights[x, y] = islandForm.GetPixel(x, y).r;
                }
            }
            return heights;
        }

        private Noise2D GetNoizeMap(int width, int seed, float frequency, float lacunarity, float persistance, int octaves, float displacements)
        {
            Voronoi voronoiModule = new Voronoi(frequency, displacements, seed, false);
            Perlin perlinModule = new Perlin(frequency, lacunarity, persistance, octaves, seed, QualityMode.High);
            // Add sums Perlin and Voronoi per sample; both use the same seed and frequency, and
            // Noise2D samples the sum on a width-by-width grid.
            Add addModules = new Add(perlinModule, voronoiModule);
            Noise2D noiseMap = new Noise2D(width, width, addModules);

            return noiseMap;
        }

        private float[,] CalculateHeights(Noise2D noiseMap)
        {
            float[,] heights = new float[noiseMap.Width, noiseMap.Height];

            noiseMap.GeneratePlanar(-1, 1, -1, 1);

            float min = float.PositiveInfinity;
            float max = float.NegativeInfinity;
            for (int x = 0; x < noiseMap.Width; x++)
            {
                for (int y = 0; y < noiseMap.Height; y++)
                {
                    if (noiseMap[x, y] < min) min = noiseMap[x, y];
                    if (noiseMap[x, y] > max) max = noiseMap[x, y];
                }
            }
            // offset is -min in both branches, so (value + offset) / (max - min) spans 0..1.
            // Example: min -0.6, max 1.4 and sample 0.4 give (0.4 + 0.6) / 2 = 0.5.
            float offset = min < 0 ? Mathf.Abs(min) : -min;
            float multiply = offset + max;
            for (int x = 0; x < noiseMap.Width; x++)
            {
                for (int y = 0; y < noiseMap.Height; y++)
                {
                    heights[x, y] = noiseMap[x, y] + offset;
                    heights[x, y] /= multiply;
                }
            }

            return heights;
        }
    }
}

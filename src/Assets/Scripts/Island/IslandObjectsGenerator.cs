/*
 * Scatters prefabs over the island. A normalised 256 by 256 Perlin map is reduced to its local
 * maxima, and those maxima are weighted by the grass map given to CalculateMap. Each cell scoring
 * at least 0.5 gets a random prefab, dropped onto the island surface by a downward raycast. The
 * placement grid is centred on this object's position, one cell per spacing unit, and depends on
 * island-layer colliders being present when CalculateMap runs.
 */
using LibNoise.Unity;
using System.Collections;
using UnityEngine;

namespace IslandGeneration
{
    public class IslandObjectsGenerator : MonoBehaviour
    {
        [SerializeField] private string _parentName;
        [SerializeField] private GameObject[] _objects;
        [SerializeField] private LayerMask _islandLayer;

        [SerializeField] private float _spacing = 1f;
        [SerializeField] private float _deepOffset = -0.1f;
        [SerializeField] private bool _isRandomRotation = true;

        [SerializeField] private int _seed = 1;
        [SerializeField] private float _frequency = 1.0f;
        [SerializeField] private float _lacunarity = 1.0f;
        [SerializeField] private float _persistance = 0.25f;
        [SerializeField] private int _octaves = 2;

        private void Start()
        {
        }

        public IEnumerator CalculateMap(float[,] map)
        {
            float[,] heights = Calculate();
            heights = GetObjectsMap(heights);

            // The extremum map is passed first and the grass map second; on a size mismatch the
            // grass map is returned as is, and its values alone decide placement.
            heights = GetCuttedMap(heights, map);
            yield return null;
            InstantiateObjects(heights);
        }

        private float[,] Calculate()
        {
            Noise2D noiseMap = GetNoizeMap(256, _seed, _frequency, _lacunarity, _persistance, _octaves);
            return ConvertNoizeToFloats(noiseMap);
        }

        private float[,] ConvertNoizeToFloats(Noise2D noiseMap)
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
            // offset equals -min either way, so the map spans 0..1: min -0.5, max 1.5 and sample
            // 0.5 give (0.5 + 0.5) / 2 = 0.5.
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

        private Noise2D GetNoizeMap(int width, int seed, float frequency, float lacunarity, float persistance, int octaves)
        {
            LibNoise.Unity.Generator.Perlin perlinModule = new LibNoise.Unity.Generator.Perlin(frequency, lacunarity, persistance, octaves, seed, QualityMode.High);
            Noise2D noiseMap = new Noise2D(width, width, perlinModule);

            return noiseMap;
        }

        private float[,] GetCuttedMap(float[,] mask, float[,] objectsMap)
        {
            if (mask.GetLength(0) != objectsMap.GetLength(0) || mask.GetLength(1) != objectsMap.GetLength(1))
            {
                return objectsMap;
            }

            float[,] heights = new float[objectsMap.GetLength(0), objectsMap.GetLength(1)];

            for (int y = 0; y < heights.GetLength(1); y++)
            {
                for (int x = 0; x < heights.GetLength(0); x++)
                {
                    // The extremum map holds only 0 or 1, so the product is the grass value at
                    // each maximum and 0 elsewhere. Example: a maximum over grass 0.7 scores 0.7
                    // and gets an object; one over grass 0.3 scores 0.3 and is skipped.
                    heights[x, y] = mask[x, y] * objectsMap[x, y];
                }
            }
            return heights;
        }

        private float[,] GetObjectsMap(float[,] heights)
        {
            float[,] objectMap = new float[heights.GetLength(0), heights.GetLength(1)];

            // Border cells are skipped and stay 0, since each test reads all four neighbours.
            for (int y = 1; y < heights.GetLength(1) - 1; y++)
            {
                for (int x = 1; x < heights.GetLength(0) - 1; x++)
                {
                    if (IsExtremum(heights, x, y))
                    {
                        objectMap[x, y] = 1;
                    }
                }
            }

            return objectMap;
        }

        /// <summary>
        /// A cell counts when it is not lower than any of its four side neighbours, so ties count
        /// too and a flat plateau marks every cell in it.
        /// </summary>
        private bool IsExtremum(float[,] heights, int x, int y)
        {
            if (heights[x, y] < heights[x - 1, y])
                return false;

            if (heights[x, y] < heights[x + 1, y])
                return false;

            if (heights[x, y] < heights[x, y - 1])
                return false;

            if (heights[x, y] < heights[x, y + 1])
                return false;

            return true;
        }

        private void InstantiateObjects(float[,] map)
        {
            Transform parent = new GameObject(_parentName).transform;
            parent.SetParent(transform);

            for (int y = 0, i = 0; y < map.GetLength(1); y++)
            {
                for (int x = 0; x < map.GetLength(0); x++, i++)
                {
                    if (map[x, y] < 0.5f)
                        continue;

                    // Random.Range with ints excludes the upper bound, so any prefab can be
                    // picked; _objects must not be empty.
                    GameObject go = Instantiate(_objects[Random.Range(0, _objects.Length)]);

                    // Starts the ray at height 100 and centres the grid on this object: with 256
                    // cells and spacing 1, x 0 lands 128 units left of the transform.
                    Vector3 pos = new Vector3(x * _spacing, 100, y * _spacing);
                    pos.x += transform.position.x;
                    pos.x -= map.GetLength(0) * 0.5f * _spacing;
                    pos.z += transform.position.z;
                    pos.z -= map.GetLength(1) * 0.5f * _spacing;
                    Vector3 normal = Vector3.zero;
                    pos.y = GetCorrectHeight(pos, out normal);

                    go.transform.position = pos;

                    if (_isRandomRotation)
                    {
                        // Random mode turns the object only around the vertical axis; the other
                        // mode tilts it to the surface normal.
                        go.transform.eulerAngles = Vector3.up * Random.Range(0f, 360f);
                    }
                    else
                    {
                        go.transform.up = normal;
                    }
                    // Moves along the object's own up axis, so with the default -0.1 it sinks 0.1
                    // units into the ground, or into the slope when aligned to the normal.
                    go.transform.position += go.transform.up * _deepOffset;
                    go.transform.SetParent(parent);

                    Collider[] colliders = go.GetComponentsInChildren<Collider>();
                    for (int j = 0; j < colliders.Length; j++)
                    {
                        colliders[j].enabled = false;
                        colliders[j].enabled = true;
                    }
                }
            }
        }

        private float GetCorrectHeight(Vector3 pos, out Vector3 normal)
        {
            RaycastHit hit = new RaycastHit();
            // Casts 200 units straight down, so from the start height of 100 it reaches y -100; it
            // hits only the island layer and ignores triggers.
            bool isHit = Physics.Raycast(pos, Vector3.down, out hit, 200, _islandLayer, QueryTriggerInteraction.Ignore);
            if (isHit)
            {
                pos.y = hit.point.y;
            }

            // On a miss, y stays at the start height and normal is the zero vector of the default
            // RaycastHit.
            normal = hit.normal;
            return pos.y;
        }
    }
}

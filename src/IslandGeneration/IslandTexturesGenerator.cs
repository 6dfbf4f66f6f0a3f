/*
 * Turns a height grid into an RGBA blend texture for the island's material. Red (sand) and green
 * (grass) both come from one curve of height and so sum to 1. Blue (stone) comes from a curve of
 * local steepness. SetTextures builds the three maps on copies of the input, merges them and sets
 * the result as _BlendTex; the grass map is kept for GetGrassMap.
 */
using System.Collections;
using UnityEngine;

namespace IslandGeneration
{
	public class IslandTexturesGenerator : MonoBehaviour
	{
		[SerializeField] private MeshRenderer _meshRenderer;
		[SerializeField] private AnimationCurve _sandGrassCurve;
		[SerializeField] private AnimationCurve _stoneCurve;

		private float[,] _grassMap;
		private float[,] _sandMap;
		private float[,] _stoneMap;

		/// <summary>
		/// All work runs on the coroutine's first step, which then yields once; GetGrassMap returns
		/// null until this has run.
		/// </summary>
		public IEnumerator SetTextures(float[,] heights)
		{
			_sandMap = GetSandTexture(heights);
			_grassMap = GetGrassTexture(heights);
			_stoneMap = GetStoneTexture(heights);

			Texture2D texture = GetTexture(_sandMap, _grassMap, _stoneMap, "Island");
			SetTextureOnMaterial(texture);
			yield return null;
		}

		public float[,] GetGrassMap()
		{
			return _grassMap;
		}

		private float[,] GetStoneTexture(float[,] heights)
		{
			var stone = heights.Clone() as float[,];
			stone = GetDeltaHeights(stone);
			for (int j = 0; j < stone.GetLength(1); j++)
			{
				for (int i = 0; i < stone.GetLength(0); i++)
				{
					stone[i, j] = _stoneCurve.Evaluate(stone[i, j]);
				}
			}
			return stone;
		}

		private float[,] GetGrassTexture(float[,] heights)
		{
			var grass = heights.Clone() as float[,];
			for (int j = 0; j < grass.GetLength(1); j++)
			{
				for (int i = 0; i < grass.GetLength(0); i++)
				{
					// Grass is the complement of sand: a curve value of 0.7 gives sand 0.7 and
					// grass 0.3.
					grass[i, j] = 1 - _sandGrassCurve.Evaluate(grass[i, j]);
				}
			}
			return grass;
		}

		private float[,] GetSandTexture(float[,] heights)
		{
			var sand = heights.Clone() as float[,];
			for (int j = 0; j < sand.GetLength(1); j++)
			{
				for (int i = 0; i < sand.GetLength(0); i++)
				{
					sand[i, j] = _sandGrassCurve.Evaluate(sand[i, j]);
				}
			}
			return sand;
		}

		private void SetTextureOnMaterial(Texture2D texture)
		{
			// Renderer.material gives this renderer its own material instance, so the shared
			// material asset is left unchanged.
			_meshRenderer.material.SetTexture("_BlendTex", texture);
		}

		private Texture2D GetTexture(float[,] sandHeights, float[,] grassHeights, float[,] stoneHeights, string name)
		{
			int width = sandHeights.GetLength(0);
			int height = sandHeights.GetLength(1);

			var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
			int count = 0;
			for (int j = 0; j < height; j++)
			{
				for (int i = 0; i < width; i++)
				{
					// Each channel lerps from transparent black, so both its value and its alpha
					// equal the map value. Stone is then taken out of red and green: sand 0.7,
					// grass 0.3 and stone 0.2 yield red 0.5, green 0.1 and blue 0.2.
					Color sand = Color.Lerp(Color.clear, Color.red, sandHeights[i, j]);
					Color grass = Color.Lerp(Color.clear, Color.green, grassHeights[i, j]);
					Color stone = Color.Lerp(Color.clear, Color.blue, stoneHeights[i, j]);
					sand.r -= stone.b;
					grass.g -= stone.b;
					Color result = sand + grass + stone;
					texture.SetPixel(i, j, result);
					count++;
				}
			}

			texture.Apply();
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.name = name;
			return texture;
		}

		/// <summary>
		/// Replaces each inner cell with its largest absolute height difference to the four direct
		/// neighbours; edge cells keep their heights from the clone. A centre of 0.2 with
		/// neighbours 0.1, 0.5, 0.2 and 0.2 gives 0.3.
		/// </summary>
		private float[,] GetDeltaHeights(float[,] values)
		{
			var delta = values.Clone() as float[,];
			for (int y = 1; y < values.GetLength(1) - 1; y++)
			{
				for (int x = 1; x < values.GetLength(0) - 1; x++)
				{
					float neighborDelta = 0f;

					float delt = Mathf.Abs(values[x, y] - values[x - 1, y]);
					if (delt > neighborDelta)
					{
						neighborDelta = delt;
					}
					delt = Mathf.Abs(values[x, y] - values[x + 1, y]);
					if (delt > neighborDelta)
					{
						neighborDelta = delt;
					}
					
					delt = Mathf.Abs(values[x, y] - values[x, y + 1]);
					if (delt > neighborDelta)
					{
						neighborDelta = delt;
					}
					delt = Mathf.Abs(values[x, y] - values[x, y - 1]);
					if (delt > neighborDelta)
					{
						neighborDelta = delt;
					}
					delta[x,y] = neighborDelta;
				}
			}
			return delta;
		}
	}
}

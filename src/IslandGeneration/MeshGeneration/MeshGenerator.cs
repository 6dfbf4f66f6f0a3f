/*
 * Builds the island's mesh and collider from a square height grid. Generating runs
 * GenerateMeshParams on a lowest-priority worker thread and yields each frame until that thread
 * ends. It then flattens the rows into one vertex array and creates the Mesh on the calling
 * thread, which keeps all Unity Mesh calls off the worker. Odd rows are shifted half a step, so
 * the triangles form a staggered grid.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace IslandGeneration
{
	[Serializable]
	public class MeshGenerator
	{
		[SerializeField] private MeshFilter _meshFilter;
		[SerializeField] private MeshRenderer _meshRenderer;
		[SerializeField] private MeshCollider _meshCollider;

		private float[,] _heights;

		[SerializeField] private float _spacing = 1f;
		[SerializeField] private float _maxHeight = 5f;

		public System.Collections.IEnumerator Generating(float[,] heights)
		{
			int islandWidth = heights.GetLength(0);
			List<Vector3[]> meshVerts = new List<Vector3[]>();
			List<int> meshTris = new List<int>();
			List<Vector2> meshUVs = new List<Vector2>();

			// The lambda fills the captured lists through out parameters; they are read only after
			// IsAlive turns false.
			Thread calculateInThread = new Thread(() =>
			{
				GenerateMeshParams(islandWidth, _spacing, heights, _maxHeight,
					out meshVerts, out meshUVs, out meshTris);
			});
			calculateInThread.Priority = System.Threading.ThreadPriority.Lowest;
			calculateInThread.Start();

			while (calculateInThread.IsAlive)
			{
				yield return null;
			}
			// Assumes a square grid: GetLength(0) sets both the row count and the row length, and
			// row z starts at index z * width.
			Vector3[] meshVertsArray = new Vector3[islandWidth * islandWidth];
			for (int i = 0; i < meshVerts.Count; i++)
			{
				meshVerts[i].CopyTo(meshVertsArray, i * islandWidth);
			}

			Mesh islandMesh = new Mesh();

			islandMesh.name = "Island";
			// 32-bit indices allow grids above 65535 vertices, such as 256 by 256.
			islandMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
			islandMesh.vertices = meshVertsArray;
			islandMesh.triangles = meshTris.ToArray();
			islandMesh.uv = meshUVs.ToArray();
			islandMesh.RecalculateBounds();
			islandMesh.RecalculateNormals();

			_meshFilter.mesh = islandMesh;
			_meshCollider.sharedMesh = islandMesh;
		}

		private void GenerateMeshParams(int width, float spacing,float[,] heightsMap, float maxHeight,
			out List<Vector3[]> meshVertsOut, out List<Vector2> meshUVsOut, out List<int> meshTrisOut)
		{
			List<Vector3[]> meshVerts = new List<Vector3[]>();
			List<Vector2> meshUVs = new List<Vector2>();
			List<int> meshTris = new List<int>();
			Vector3 pos = new Vector3();

			for (int z = 0; z < width; z++)
			{
				meshVerts.Add(new Vector3[width]);

				for (int x = 0; x < width; x++)
				{
					// With spacing 1 and width 100, border is 50 and x runs from -50 to 49.
					float border = width / (2f * spacing);
					pos.x = x * spacing - border;
					pos.z = z * spacing - border;

					int odd = z % 2;
					if (odd == 1)
					{
						pos.x -= spacing * 0.5f;
					}

					pos.y = heightsMap[x, z] * maxHeight;
					meshVerts[z][x] = pos;

					// UVs are raw grid indices rather than 0..1 values.
					meshUVs.Add(new Vector2(x, z));

					// r is x + 1 on even rows and x on odd ones, matching the half-step shift.
					// Each vertex forms a triangle with vertices r - 1 and r of the previous row,
					// plus a second triangle with its left neighbour when x - 1 > 0.
					int r = x + (1 - odd);
					if (r - 1 > 0 && z > 0 && r < width)
					{
						meshTris.Add(x + z * width);
						meshTris.Add(r + (z - 1) * width);
						meshTris.Add(r - 1 + (z - 1) * width);
						if (x - 1 > 0 && z > 0)
						{
							meshTris.Add(x + z * width);
							meshTris.Add(r - 1 + (z - 1) * width);
							meshTris.Add(x - 1 + z * width);
						}
					}
				}
			}

			meshVertsOut = meshVerts;
			meshUVsOut = meshUVs;
			meshTrisOut = meshTris;
		}
	}
}

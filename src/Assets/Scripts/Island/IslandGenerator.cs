/*
 * Runs island generation as one coroutine from Start: heights first, then the mesh, then textures
 * from the same heights, and after a two-second wait each enabled objects generator in turn with
 * the grass map. Each step starts only when the previous coroutine has finished.
 */
using System.Collections;
using UnityEngine;

namespace IslandGeneration
{
    public class IslandGenerator : MonoBehaviour
    {
        private IslandHeightsGenerator _heightsGen;
        private IslandMeshGenerator _meshGen;
        private IslandTexturesGenerator _texturesGen;
        private IslandObjectsGenerator[] _objectsGen;

        private IEnumerator Start()
        {
            _heightsGen = GetComponent<IslandHeightsGenerator>();
            _meshGen = GetComponent<IslandMeshGenerator>();
            _texturesGen = GetComponent<IslandTexturesGenerator>();
            // Includes this object and its active children; disabled components still appear in
            // the array, which is why the loop below checks enabled.
            _objectsGen = GetComponentsInChildren<IslandObjectsGenerator>();

            yield return _heightsGen.Calculating();
            float[,] heights = _heightsGen.GetHeights();

            yield return _meshGen.Generating(heights);


            yield return _texturesGen.SetTextures(heights);
            float[,] grassMap = _texturesGen.GetGrassMap();

            yield return new WaitForSeconds(2);
            for (int i = 0; i < _objectsGen.Length; i++)
            {
                if (_objectsGen[i].enabled)
                    yield return _objectsGen[i].CalculateMap(grassMap);
            }
        }
    }
}

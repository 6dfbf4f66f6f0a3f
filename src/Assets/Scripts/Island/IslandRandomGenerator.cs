/*
 * Chains three generators through one coroutine: heights are computed first, then the mesh and the
 * textures are each built from that same height array, and each step starts only after the
 * previous one finishes.
 */
using GALMEZA.Patterns.Chain;
using System;
using System.Collections;
using UnityEngine;

namespace IslandGeneration
{
    [Serializable]
    public class IslandRandomGenerator : ChainUnit
    {
        [SerializeField] private HeightsGenerator _heightsGenerator;
        [SerializeField] private MeshGenerator _meshGenerator;
        [SerializeField] private TextureGenerator _textureGenerator;

        private IEnumerator Start()
        {
            yield return _heightsGenerator.Calculating();
            float[,] heights = _heightsGenerator.GetHeights();

            yield return _meshGenerator.Generating(heights);

            yield return _textureGenerator.SetTextures(heights);
        }
    }
}

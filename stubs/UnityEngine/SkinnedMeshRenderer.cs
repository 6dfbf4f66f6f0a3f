// Stand-in for the Unity engine: UnityEngine.SkinnedMeshRenderer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> _blendShapeWeights = new Dictionary<int, float>();

        /// <summary>
        /// Any index is stored, and since nothing is rendered the weights change no mesh.
        /// </summary>
        public void SetBlendShapeWeight(int index, float value)
        {
            _blendShapeWeights[index] = value;
        }
    }
}

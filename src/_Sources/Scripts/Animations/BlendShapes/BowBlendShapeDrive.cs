namespace Animations.BlendShapes
{
    using UnityEngine;

    /// <summary>
    /// Bends the bow mesh to match the player animator's "ItemBlend" parameter each frame.
    /// </summary>
    public class BowBlendShapeDrive : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private SkinnedMeshRenderer _skinnedMesh;

        private float _blendWeight;

        [SerializeField]
        [Range(0, 1)]
        private float _blendMaxPercent = 1;

        #endregion

        #region UnityMethods

        /// <summary>
        /// Runs in LateUpdate, after the animator has updated the parameter this frame.
        /// </summary>
        private void LateUpdate()
        {
            // Scales to the 0–100 blend shape range. For example, ItemBlend 0.5 with max 0.8 gives
            // 0.5·100·0.8 = 40.
            _blendWeight = PlayerAnimator.Instance.charMain.anim.GetFloat("ItemBlend") * 100 * _blendMaxPercent;
            _skinnedMesh.SetBlendShapeWeight(0, _blendWeight);
        }

        #endregion
    }
}

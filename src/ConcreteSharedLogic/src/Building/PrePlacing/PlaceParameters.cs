/*
 * Placement settings with a volume test. Each box collider supplies only its center and size,
 * which are placed at the given transform's pose. The placement is free when no box overlaps
 * _checkLayers. GetOffsetPos exposes the position offset.
 */
namespace Core.Building
{
    using UnityEngine;

    [System.Serializable]
    public class PlaceParameters
    {
        [SerializeField]
        private LayerMask _checkLayers;
        [SerializeField]
        private Vector3 _offsetPos;
        [SerializeField]
        private BoxCollider[] _colliders;

        /// <summary>
        /// Unlike BuildParameters.CheckVolume, the boxes follow placeTrans and ignore their own
        /// transforms and scale. Returns false at the first overlap, and true when none overlaps or
        /// the array is empty.
        /// </summary>
        public bool CheckVolume(Transform placeTrans)
        {
            bool answer = true;

            for (int i = 0; i < _colliders.Length; i++)
            {

                var collPos = placeTrans.position + placeTrans.TransformDirection(_colliders[i].center);
                // Half extents, as Physics.CheckBox expects.
                var collDims = _colliders[i].size * 0.5f;
                var collRot = placeTrans.rotation;

                if (Physics.CheckBox(collPos, collDims, collRot, _checkLayers, QueryTriggerInteraction.Ignore))
                {
                    answer = false;
                    break;
                }
            }

            return answer;
        }

        public Vector3 GetOffsetPos()
        {
            return _offsetPos;
        }
    }
}

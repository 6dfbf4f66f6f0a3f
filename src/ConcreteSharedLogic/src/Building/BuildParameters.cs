/*
 * Holds the settings for snapping a building piece to an anchor: which colliders count as anchors,
 * the offset from an anchor to the piece, and the boxes whose volume must stay free.
 * GetOptimalAnchorAngle turns an anchor in deltaRot steps. At each step it snaps the piece with
 * MoveAnchorToPosition and tests CheckVolume, keeping the free angle closest to the camera's yaw.
 * It then restores both transforms. CheckVolume reads the boxes' current world transforms, so each
 * trial pose is tested only if those boxes follow the piece being moved.
 */
namespace Core.Building
{
    using System;
    using UnityEngine;

    [Serializable]
    public class BuildParameters
    {
        [SerializeField]
        private LayerMask _checkLayers;
        [SerializeField]
        private Vector3 _offsetPos;
        [SerializeField]
        private Vector3 _offsetRot;
        [SerializeField]
        private BoxCollider[] _colliders; //хранит колайдеры для проверки объема
        [SerializeField]
        private string _anchorTag = "Anchor";

        /// <summary>
        /// True when the collider's tag equals the configured anchor tag, which defaults to
        /// "Anchor".
        /// </summary>
        public bool CheckAnchor(Collider col)
        {
            return col.CompareTag(_anchorTag);
        }

        /// <summary>
        /// Tests each box at its current world pose against _checkLayers, ignoring triggers.
        /// Returns false at the first overlap, and true when no box overlaps or the array is empty.
        /// </summary>
        public bool CheckVolume()
        {
            bool answer = true;

            for (int i = 0; i < _colliders.Length; i++)
            {
                // The box center is local to its transform, so it is rotated into world space.
                // TransformDirection ignores scale, so offsets and sizes are tested unscaled.
                var collPos = _colliders[i].transform.position +
                              _colliders[i].transform.TransformDirection(_colliders[i].center);
                // Physics.CheckBox takes half extents.
                var collDims = _colliders[i].size * 0.5f;
                var collRot = _colliders[i].transform.rotation;

                if (Physics.CheckBox(collPos, collDims, collRot, _checkLayers, QueryTriggerInteraction.Ignore))
                {
                    answer = false;
                    break;
                }
            }

            return answer;
        }

        /// <summary>
        /// Returns true if any tried angle leaves the volume free, and writes optimalAnchorAngle
        /// only in that case. With deltaRot 90 the anchor tries four yaws: 0, 90, 180 and 270
        /// relative to its start. deltaRot must be positive, otherwise the loop does not finish.
        /// </summary>
        public bool GetOptimalAnchorAngle(Transform anchorTrans, Transform buildTrans, Transform camTrans,
            ref Vector3 optimalAnchorAngle, int deltaRot)
        {
            bool finded = false;

            // The search moves both the piece and the anchor, so their poses are saved here and
            // put back after the loop.
            Vector3 oldBuildPos = buildTrans.position;
            Quaternion oldBuildRot = buildTrans.rotation;

            Quaternion oldRot = anchorTrans.rotation;
            float minDivAngle = Mathf.Infinity;

            for (int i = 0; i < 360; i += deltaRot)
            {
                MoveAnchorToPosition(anchorTrans, buildTrans);
                bool vol = CheckVolume();
                // Absolute yaw difference in degrees, from 0 to 180, wrapped by DeltaAngle. For
                // example, an anchor at 350 and a camera at 10 give 20.
                var divAngle = Mathf.Abs(Mathf.DeltaAngle(anchorTrans.eulerAngles.y, camTrans.eulerAngles.y));

                if (vol && divAngle < minDivAngle)
                {
                    finded = true;
                    minDivAngle = divAngle;
                    optimalAnchorAngle = anchorTrans.eulerAngles;
                }

                // If deltaRot does not divide 360, the last step leaves the anchor at a different
                // yaw; the restore below undoes that.
                anchorTrans.eulerAngles += Vector3.up * deltaRot;
            }

            anchorTrans.rotation = oldRot;
            buildTrans.position = oldBuildPos;
            buildTrans.rotation = oldBuildRot;

            return finded;
        }

        /// <summary>
        /// Places the piece at the anchor's position plus _offsetPos in the anchor's local axes,
        /// and sets its Euler angles to the anchor's plus _offsetRot.
        /// </summary>
        public void MoveAnchorToPosition(Transform anchorTrans, Transform buildTrans)
        {
            buildTrans.position = anchorTrans.position + anchorTrans.TransformDirection(_offsetPos);
            buildTrans.eulerAngles = anchorTrans.eulerAngles + _offsetRot;
        }
    }
}

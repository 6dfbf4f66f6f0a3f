/*
 * Moves a building preview each frame to where the camera looks and snaps it onto tagged anchors.
 * UpdatePosition casts from the camera. With no hit the piece floats ahead, with a hit but no
 * suitable anchor it sits at the hit point, and otherwise FindNearestAnchor picks the closest
 * anchor that has a free orientation and BuildParameters places the piece on it. Free orientations
 * are found by stepping the anchor's yaw by _deltaRot and checking shrunken box volumes for
 * overlaps, then restoring every transform that was moved.
 */
using System;
using UnityEngine;

namespace Core.Building
{
    [Serializable]
    public class PreBuildingUnit
    {
        [SerializeField] private BuildParameters[] _builds;

        [SerializeField] private float _buildDistance = 30;
        [SerializeField] private float _buildWidth = 0.25f;
        [SerializeField] private LayerMask _buildingLayers;
        [SerializeField] private bool _inverseRotation;
        [SerializeField] private int _deltaRot = 90;
        [SerializeField] private Vector3 _rotationOffset = Vector3.zero;
        [SerializeField] private LayerMask _placingLayer;

        private RaycastHit _hit;
        private Transform _parentTransform;
        /// <summary>
        /// Kept between calls: if no entry matches the hit collider's tag, the choice from an
        /// earlier frame stays in use.
        /// </summary>
        private BuildParameters _actualBuild;

        /// <summary>
        /// Fixed buffer for OverlapSphereNonAlloc, so at most 25 colliders around a hit are
        /// considered.
        /// </summary>
        private Collider[] _collider = new Collider[25];

        public void UpdatePosition(StabilityUnit stability, AbstractStability abstractStability, Transform buildElement,
            PermanentRotation[] rotations)
        {
            // Stability is reset to 0 and the parent cleared every frame, and recalculated only
            // when the piece snaps to an anchor.
            stability.SetStability(0);
            stability.SetNullParent();
            Transform camTrans = Camera.main.transform;
            Ray ray = new Ray(camTrans.position, camTrans.forward);

            if (!Physics.Raycast(ray, out _hit, _buildDistance, _placingLayer, QueryTriggerInteraction.Ignore))
            {
                // No surface within _buildDistance: the piece floats that far ahead along the
                // camera's view, turned to the camera's yaw plus _rotationOffset.
                MoveToNewPos(camTrans.position + camTrans.forward * _buildDistance,
                    Quaternion.Euler(Vector3.up * camTrans.eulerAngles.y + _rotationOffset), buildElement);
                return;
            }

            for (int i = 0; i < _builds.Length; i++)
            {
                if (!_builds[i].CheckAnchor(_hit.collider))
                {
                    continue;
                }

                _actualBuild = _builds[i];
                break;
            }


            Transform anchorTrans = FindNearestAnchor(_hit, _actualBuild, buildElement);
            if (anchorTrans == null)
            {
                MoveToNewPos(_hit.point, Quaternion.Euler(Vector3.up * camTrans.eulerAngles.y + _rotationOffset),
                    buildElement);
                return;
            }

            stability.CalculateStability(abstractStability, buildElement);


            // Starts at the anchor's own angles, which are kept if no free orientation is found.
            Vector3 optimalAnchorAngle = anchorTrans.eulerAngles;
            _actualBuild.GetOptimalAnchorAngle(anchorTrans, buildElement, camTrans, ref optimalAnchorAngle, _deltaRot,
                _inverseRotation);

            Vector3 temp = anchorTrans.eulerAngles;
            // The anchor is turned only long enough to place the piece, then its rotation is
            // restored so the shared anchor is left unchanged.
            anchorTrans.eulerAngles = optimalAnchorAngle;
            _actualBuild.MoveAnchorToPosition(anchorTrans, buildElement);

            anchorTrans.eulerAngles = temp;
            _parentTransform = anchorTrans.parent;

            for (int i = 0; i < rotations.Length; i++)
            {
                rotations[i].SetAngle();
            }

            if (stability.GetStability() < stability.GetMinStability())
            {
                return;
            }
        }

        private void MoveToNewPos(Vector3 newPos, Quaternion newRot, Transform buildElement)
        {
            buildElement.position = newPos;
            buildElement.rotation = newRot;
        }

        private Transform FindNearestAnchor(RaycastHit hit, BuildParameters build, Transform buildElement)
        {
            // Only colliders on _buildingLayers within _buildWidth, 0.25 by default, of the hit
            // point are candidates.
            var count = Physics.OverlapSphereNonAlloc(hit.point, _buildWidth, _collider, _buildingLayers,
                QueryTriggerInteraction.Ignore);
            float minDist = float.PositiveInfinity;
            Transform nearestAnchor = null;

            for (int i = 0; i < count; i++)
            {
                var anchorCol = _collider[i];
                // With no BuildParameters chosen, every candidate is skipped and null is returned.
                if (build == null)
                {
                    continue;
                }

                if (!build.CheckAnchor(anchorCol))
                {
                    continue;
                }

                Vector3 optimalAnchorAngle = anchorCol.transform.eulerAngles;
                bool isExistAngle = build.GetOptimalAnchorAngle(anchorCol.transform, buildElement, Camera.main.transform,
                    ref optimalAnchorAngle, _deltaRot, _inverseRotation);

                // Anchors where every orientation overlaps something are rejected even if they are
                // closer.
                if (!isExistAngle)
                {
                    continue;
                }

                float dist = Vector3.Distance(anchorCol.transform.position, hit.point);
                if (dist >= minDist)
                {
                    continue;
                }

                minDist = dist;
                nearestAnchor = anchorCol.transform;
            }

            return nearestAnchor;
        }

        [Serializable]
        public class BuildParameters
        {
            [SerializeField] private LayerMask _checkLayers;
            [SerializeField] private Vector3 _offsetPos;
            [SerializeField] private Vector3 _offsetRot;
            [SerializeField] private BoxCollider[] _colliders;
            [SerializeField] private string _anchorTag = "Anchor";

            public bool CheckAnchor(Collider col)
            {
                return col.CompareTag(_anchorTag);
            }

            public bool CheckVolume()
            {
                bool flag = true;
                for (int i = 0; i < _colliders.Length; i++)
                {
                    // TransformDirection rotates the local center without scaling it.
                    Vector3 center = _colliders[i].transform.position +
                                     _colliders[i].transform.TransformDirection(_colliders[i].center);
                    // CheckBox takes half extents, so 0.4 of size tests a box 80 percent of the
                    // collider's size; a size of 2 gives a box 1.6 wide, so pieces whose faces
                    // just touch do not count as overlapping.
                    Vector3 size = (_colliders[i].size * 0.4f);
                    Quaternion rot = _colliders[i].transform.rotation;

                    // Any overlap on _checkLayers fails the check; an empty _colliders array
                    // always passes.
                    if (Physics.CheckBox(center, size, rot, _checkLayers, QueryTriggerInteraction.Ignore))
                    {
                        flag = false;
                        break;
                    }
                }

                return flag;
            }

            public bool GetOptimalAnchorAngle(Transform anchorTrans, Transform buildTrans, Transform camTrans,
                ref Vector3 optimalAnchorAngle, int deltaRot, bool isInverse)
            {
                bool flag = false;

                Vector3 pos = buildTrans.position;
                Quaternion rot = buildTrans.rotation;
                Quaternion rotAnchor = anchorTrans.rotation;
                float minAngle = float.PositiveInfinity;
                float maxAngle = float.NegativeInfinity;
                // deltaRot must be above zero for the loop to end; 90 gives four steps, at 0, 90,
                // 180 and 270 degrees from the anchor's start.
                for (int i = 0; i < 360; i += deltaRot)
                {
                    MoveAnchorToPosition(anchorTrans, buildTrans);

                    bool result = CheckVolume();
                    float deltaAngle =
                        Mathf.Abs(Mathf.DeltaAngle(anchorTrans.eulerAngles.y, camTrans.eulerAngles.y));
                    // Picks the free orientation whose yaw is farthest from the camera's when
                    // inverted and nearest otherwise; with anchor yaw 10 and camera yaw 100 the
                    // steps give differences of 90, 0, 90 and 180, so 100 wins, or 280 when
                    // inverted.
                    if (isInverse)
                    {
                        if (result && deltaAngle > maxAngle)
                        {
                            flag = true;
                            maxAngle = deltaAngle;
                            optimalAnchorAngle = anchorTrans.eulerAngles;
                        }
                    }
                    else
                    {
                        if (result && deltaAngle < minAngle)
                        {
                            flag = true;
                            minAngle = deltaAngle;
                            optimalAnchorAngle = anchorTrans.eulerAngles;
                        }
                    }

                    anchorTrans.eulerAngles += Vector3.up * deltaRot;
                }

                // Restores the anchor and the piece so the search leaves no trace; the caller
                // applies the chosen angle itself.
                anchorTrans.rotation = rotAnchor;
                buildTrans.position = pos;
                buildTrans.rotation = rot;

                return flag;
            }


            public void MoveAnchorToPosition(Transform anchorTrans, Transform buildTrans)
            {
                // _offsetPos is turned with the anchor, and _offsetRot is added to the anchor's
                // Euler angles.
                buildTrans.position = anchorTrans.position +
                                      anchorTrans.TransformDirection(_offsetPos);
                buildTrans.eulerAngles = (anchorTrans.eulerAngles + _offsetRot);
            }
        }
    }
}

/*
 * StabilityUnit holds a build piece's support state. CalculateStability casts short rays from each
 * anchor in each of its local directions and adopts the hit with the highest stability as the
 * parent. Remove detaches a piece, recalculates the units found under it, then destroys it.
 */
using System;
using UnityEngine;

namespace Core.Building
{
    [Serializable]
    public class StabilityUnit
    {
        [SerializeField]
        private LayerMask _buildingLayers;

        [SerializeField]
        private Transform[] _anchorTrans;

        [SerializeField]
        private Vector3[] _stabilityDirections;

        [SerializeField]
        private float _stability;

        [SerializeField]
        private Transform _parentTrans;

        /// <summary>
        /// BuildManager refuses placement at or below this value.
        /// </summary>
        [SerializeField]
        private float _minStability = 15.0f;

        /// <summary>
        /// Each link scales the support's value by this factor: with 0.5, a support of 100 gives
        /// 50, the next piece 25, then 12.5.
        /// </summary>
        [SerializeField]
        private float _stabilityGain = 0.5f;

        [SerializeField]
        private float _rayLength = 0.25f;

        public void SetStability(float value)
        {
            _stability = value;
        }

        public void SetNullParent()
        {
            _parentTrans = null;
        }

        public float GetStability()
        {
            return _stability;
        }

        public float GetMinStability()
        {
            return _minStability;
        }

        public Transform GetParent()
        {
            return _parentTrans;
        }

        public void CalculateStability(AbstractStability stability, Transform selfTrans)
        {
            // Both values are reset first. With no qualifying hit, stability stays 0 and the
            // parent stays null, so the piece is moved to the scene root.
            _stability = 0;
            _parentTrans = null;
            float maxValueGizmo = Mathf.NegativeInfinity;

            for (int i = 0; i < _anchorTrans.Length; i++)
            {
                for (int j = 0; j < _stabilityDirections.Length; j++)
                {
                    // Directions are given in the anchor's local space, so they rotate with the
                    // piece.
                    Ray r = new Ray(_anchorTrans[i].position, _anchorTrans[i].TransformDirection(_stabilityDirections[j]));
                    Debug.DrawLine(r.origin, r.origin + r.direction * _rayLength, Color.white);

                    // Only colliders on _buildingLayers are hit, and triggers are ignored.
                    var hits = Physics.RaycastAll(r, _rayLength, _buildingLayers, QueryTriggerInteraction.Ignore);

                    for (int k = 0; k < hits.Length; k++)
                    {
                        var stab = hits[k].transform.GetComponent<AbstractStability>();

                        if (stab == null)
                            continue;
                        if (stab == stability)
                            continue;
                        // Equal values do not skip, so a later hit with the same stability
                        // replaces the earlier one.
                        if (stab.GetStability() < maxValueGizmo)
                            continue;
                        else
                        {
                            maxValueGizmo = stab.GetStability();
                            _parentTrans = stab.transform;
                            _stability = maxValueGizmo * _stabilityGain;
                        }
                    }
                }
            }

            selfTrans.SetParent(_parentTrans);
        }

        public void Remove(Transform buildElement, AbstractStability selfStability)
        {
            // Nested BuildUnits are included in this list.
            BuildUnit[] stabilityUnits = buildElement.GetComponentsInChildren<BuildUnit>();

            StabilityUnit[] blocks = new StabilityUnit[stabilityUnits.Length];

            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = stabilityUnits[i].GetStabilityUnit();
            }

            _stability = 0;

            buildElement.SetParent(null);

            for (int i = 0; i < blocks.Length; i++)
            {
                for (int j = 0; j < blocks.Length; j++)
                {
                    if (blocks[j] != this)
                    {
                        // selfStability is excluded from every block's hits, and each call
                        // reparents buildElement to whatever support that block found.
                        blocks[j].CalculateStability(selfStability, buildElement);
                    }
                }
            }

            for (int i = 0; i < blocks.Length; i++)
            {
                if (blocks[i] == this)
                {
                    continue;
                }

                if (_stability < _minStability)
                {
                    UnityEngine.Object.Destroy(buildElement.gameObject);
                }
            }

            UnityEngine.Object.Destroy(buildElement.gameObject);
        }
    }
}

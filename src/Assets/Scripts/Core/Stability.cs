/*
 * Tracks how firmly a building piece is supported. CalculateStability casts short rays from each
 * anchor along each configured direction and takes the strongest non-prebuilt Stability it hits as
 * the support. The piece reparents to that support and stores its value scaled by _stabilityGain,
 * and pieces below _minStability can then be destroyed. Remove detaches a piece, recalculates
 * every piece under it and destroys those left too weak.
 */
using UnityEngine;

namespace Core.Building
{
    public class Stability : MonoBehaviour
    {
        [SerializeField] private string _path;
        [SerializeField] private int _buildID;
        [SerializeField] private bool _isImmortal;
        [SerializeField] private bool _isPrebuild;
        [SerializeField] private LayerMask _buildingLayers;
        [SerializeField] private Transform[] _anchorTrans;
        [SerializeField] private Vector3[] _stabilityDirections;
        [SerializeField] private float _stability;
        [SerializeField] private Transform _parentTrans;

        private Transform _mainBuilder;

        [SerializeField] private float _minStability = 15f;
        [SerializeField] private float _stabilityGain = 0.5f;
        [SerializeField] private float _rayLength = 0.25f;

        private void Start()
        {
            _mainBuilder = FindObjectOfType<Building>().transform;
            Collider[] colliders = GetComponentsInChildren<Collider>(true);

            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
                colliders[i].enabled = true; // workaround (disable + enable) for pretty build show
            }
        }

        /// <summary>
        /// Immortal pieces keep 100 and treat their current parent as support, so they anchor the
        /// chain for pieces that rest on them.
        /// </summary>
        public void CalculateStability(bool destroyIfLowStability)
        {
            if (_isImmortal)
            {
                _parentTrans = transform.parent;
                _stability = 100f;
                return;
            }

            _stability = 0f;
            _parentTrans = null;

            // Starting at negative infinity lets the first valid hit always win. A later hit with
            // equal stability replaces it, because only strictly lower values are skipped.
            float maxStability = float.NegativeInfinity;
            for (int i = 0; i < _anchorTrans.Length; i++)
            {
                for (int j = 0; j < _stabilityDirections.Length; j++)
                {
                    Ray ray = new Ray(_anchorTrans[i].position, _anchorTrans[i].TransformDirection(_stabilityDirections[j]));
                    Debug.DrawLine(ray.origin, ray.origin + ray.direction * _rayLength, Color.white);
                    RaycastHit[] hits = Physics.RaycastAll(ray, _rayLength, _buildingLayers, QueryTriggerInteraction.Ignore);

                    for (int k = 0; k < hits.Length; k++)
                    {
                        Stability stability = hits[k].transform.GetComponent<Stability>();
                        if (stability == null)
                            continue;

                        if (stability == this)
                            continue;

                        if (stability.GetIsPreBuild())
                            continue;

                        if (stability.GetStability() < maxStability)
                            continue;

                        maxStability = stability.GetStability();
                        _parentTrans = stability.transform;
                        // Example: neighbours at 100 and 40 with gain 0.5 give support 100 and
                        // stability 50. With no valid hit, the piece keeps 0 and a null support.
                        _stability = maxStability * _stabilityGain;
                    }
                }
            }

            if (!_isPrebuild)
            {
                // With no support this moves the piece to the scene root; prebuild pieces never
                // change parent here.
                transform.SetParent(_parentTrans);
            }

            if (destroyIfLowStability)
                DestroyIfLowStability();
        }

        public void DestroyIfLowStability()
        {
            // With the default minimum 15, a piece at 7.5 or at 0 is passed to its Destroying
            // component.
            if (_stability < _minStability)
                GetComponent<Destroying>().Destroy();
        }

        public float GetStability()
        {
            return _stability;
        }

        public float GetMinStability()
        {
            return _minStability;
        }

        public void SetStability(float value)
        {
            _stability = value;
        }

        public bool GetIsPreBuild()
        {
            return _isPrebuild;
        }

        public Transform GetParent()
        {
            return _parentTrans;
        }

        public void Remove()
        {
            // Collected before detaching, so the array holds this piece and every descendant
            // carrying Stability.
            Stability[] elements = transform.GetComponentsInChildren<Stability>();

            _stability = 0;
            transform.SetParent(null);
            // The full recalculation pass is repeated once per element, so a change in one piece
            // can reach pieces evaluated earlier in a previous pass. Destruction runs only after
            // all passes, against the final values.
            for (int i = 0; i < elements.Length; i++)
                for (int j = 0; j < elements.Length; j++)
                {
                    if (elements[j] == this)
                        continue;

                    elements[j].CalculateStability(false);
                }

            for (int i = 0; i < elements.Length; i++)
            {
                if (elements[i] == this)
                    continue;

                elements[i].DestroyIfLowStability();
            }
        }

        public string GetPath()
        {
            return _path;
        }

        public void SetBuildID(int ID)
        {
            _buildID = ID;
        }
        
        public int GetBuildID()
        {
            return _buildID;
        }
    }
}

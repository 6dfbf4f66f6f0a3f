/*
 * Positions a placement preview each frame along the main camera's view ray, turned only by the
 * camera's yaw. If the ray hits nothing within _placeDistance, the preview floats at that distance
 * along the view and stability stays 0. On a hit it sits at the hit point plus the placement
 * offset. Only when the volume check passes does stability become 100 and a left click build the
 * next-level prefab there.
 */
using UnityEngine;

namespace Core.Building
{
    public class PrePlacing : MonoBehaviour
    {
        [SerializeField] private GameObject _nextPlacingLevel;
        [SerializeField] private PlaceParameters _place;
        [SerializeField] private LayerMask _placingLayers;
        [SerializeField] private float _placeDistance = 30f;

        private float _stability;
        private Transform _selfTrans;
        private RaycastHit _hit;

        private void OnEnable()
        {
            _selfTrans = transform;
        }

        private void OnDisable()
        {
            _selfTrans = null;
        }

        public float GetStability()
        {
            return _stability;
        }

        private void Update()
        {
            // Reset every frame so GetStability reports 100 only in frames where placement is
            // valid.
            _stability = 0;
            Transform camTrans = Camera.main.transform;
            Quaternion rotByCamY = Quaternion.Euler(Vector3.up * camTrans.eulerAngles.y);
            Ray ray = new Ray(camTrans.position, camTrans.forward);
            bool successfulRaycast = Physics.Raycast(ray, out _hit, _placeDistance, _placingLayers, QueryTriggerInteraction.Ignore);

            if (!successfulRaycast)
            {
                MoveToNewPos(camTrans.position + camTrans.forward * _placeDistance, rotByCamY);
                return;
            }

            MoveToNewPos(_hit.point + _place.GetOffsetPos(), rotByCamY);

            if (!_place.CheckVolume(_selfTrans))
                return;

            _stability = 100f;

            if (Input.GetMouseButtonDown(0))
                Build();
        }

        private void MoveToNewPos(Vector3 newPos, Quaternion newRot)
        {
            _selfTrans.position = newPos;
            _selfTrans.rotation = newRot;
        }

        public void Build()
        {
            GameObject buildObject = Instantiate(_nextPlacingLevel);
            buildObject.transform.position = _selfTrans.position;
            buildObject.transform.rotation = _selfTrans.rotation;
            GameObject raft = GameObject.FindGameObjectWithTag("MainRaft");
            // Built objects go under the object tagged MainRaft, or to the scene root if none
            // exists.
            buildObject.transform.SetParent(raft != null ? raft.transform : null);
        }
    }
}

/*
 * Moves a building-piece preview to where the camera aims, and on the Build button replaces it
 * with the next building level. Each Update it resets stability and raycasts from the main camera.
 * It picks the BuildParameters whose anchor tag matches the hit and finds the nearest nearby
 * anchor that has a free angle. The preview is then snapped there at the angle closest to the
 * camera's yaw. Building is allowed only when stability reaches the minimum, and the new piece's
 * Building recalculates stability one frame later.
 */
namespace Core.Building
{
    using System.Collections;
    using UnityEngine;

    [RequireComponent(typeof(Stability))]
    public class PreBuilding : MonoBehaviour
    {
        /// <summary>
        /// Prefab that Build spawns in place of this preview.
        /// </summary>
        [SerializeField]
        private GameObject _nextBuildingLevel;
        [SerializeField]
        private float _buildDistance = 30f;
        /// <summary>
        /// Radius around the ray hit that is searched for anchors.
        /// </summary>
        [SerializeField]
        private float _buildWidth = 0.25f;
        /// <summary>
        /// Yaw step passed to GetOptimalAnchorAngle; it must be positive.
        /// </summary>
        [SerializeField]
        private int _deltaRot = 90;
        [SerializeField]
        private BuildParameters[] _builds;
        [SerializeField]
        private LayerMask _buildingLayers;
        private Transform _mainBuilder;

        private Stability _stability;
        /// <summary>
        /// Fixed buffer for the non-allocating overlap, so at most 10 colliders are seen per
        /// search.
        /// </summary>
        private Collider[] _collider = new Collider[10];
        private Transform _selfTrans;
        private RaycastHit _hit;
        private Transform _parentTransform;
        /// <summary>
        /// Keeps the last matching parameters between frames. When the hit matches none, the
        /// previous choice is used, or null before any match.
        /// </summary>
        private BuildParameters _actualBuild;


        private void Start()
        {
            // A Building component must exist in the scene at Start.
            _mainBuilder = FindObjectOfType<Building>().transform;
            _stability = GetComponent<Stability>();
        }

        private void OnEnable()
        {
            // _selfTrans is null while the component is disabled.
            _selfTrans = transform;
        }

        private void OnDisable()
        {
            _selfTrans = null;
        }

        private void Update()
        {
            // Zeroed each frame so that a preview that is not snapped reports no stability.
            _stability.SetStability(0);

            Transform camTrans = Camera.main.transform;

            var ray = new Ray(camTrans.position, camTrans.forward);
            // The ray hits all layers, including triggers.
            if (!Physics.Raycast(ray, out _hit, _buildDistance, ~0, QueryTriggerInteraction.Collide))
            {
                MoveToNewPos(camTrans.position + camTrans.forward * _buildDistance, Quaternion.identity);
                return;
            }

            for (int i = 0; i < _builds.Length; i++)
            {
                if (_builds[i].CheckAnchor(_hit.collider))
                {
                    _actualBuild = _builds[i];
                    break;
                }
            }

            // If no parameters have matched yet, _actualBuild is null and FindNearestAnchor
            // returns null, so the preview sits at the hit point.
            Transform build = FindNearestAnchor(_hit, _actualBuild);
            if (build == null)
            {
                MoveToNewPos(_hit.point, Quaternion.identity);
                return;
            }

            // Called before the preview moves this frame. The angle searches have restored its
            // previous pose.
            _stability.CalculateStability(false);

            var newAngle = build.eulerAngles;
            // The search is repeated for the chosen anchor. Its result flag can be ignored because
            // FindNearestAnchor returns only anchors that have a free angle.
            _actualBuild.GetOptimalAnchorAngle(build, _selfTrans, camTrans, ref newAngle, _deltaRot);

            // The anchor is turned to the chosen yaw only long enough to place the preview, then
            // restored, so it never stays rotated.
            Vector3 oldAngle = build.eulerAngles;

            build.eulerAngles = newAngle;
            _actualBuild.MoveAnchorToPosition(build, _selfTrans);
            build.eulerAngles = oldAngle;

            // Build parents the new piece under this transform.
            _parentTransform = build.parent;

            // Below the minimum stability the preview still follows the aim, but the Build input
            // is ignored.
            if ((_stability.GetStability() < _stability.GetMinStability()))
            {
                return;
            }

            if (CustomInput.CustomButton.AllButtons1["Build"].GetButtonUp())
            {
                Build();
            }
        }

        /// <summary>
        /// Checks colliders within _buildWidth of the hit that carry the anchor tag and have a free
        /// angle. Returns the one whose transform is closest to the hit point, or null if there is
        /// none. Each candidate runs a full angle search, so 3 anchors with a step of 90 cost 12
        /// volume checks.
        /// </summary>
        private Transform FindNearestAnchor(RaycastHit hit, BuildParameters build)
        {
            int size = Physics.OverlapSphereNonAlloc(hit.point, _buildWidth, _collider, _buildingLayers, 
                QueryTriggerInteraction.Ignore);

            float min = float.PositiveInfinity;
            Transform foundTrans = null;

            for (int i = 0; i < size; i++)
            {
                var col = _collider[i];

                if (build == null)
                {
                    continue;
                }
                if (!build.CheckAnchor(col))
                {
                    continue;
                }

                var newAngle = col.transform.eulerAngles;
                bool correctNewAngle = build.GetOptimalAnchorAngle(col.transform, _selfTrans, Camera.main.transform,
                    ref newAngle, _deltaRot);

                if (!correctNewAngle)
                {
                    continue;
                }

                var nowDist = Vector3.Distance(col.transform.position, hit.point);
                if (nowDist >= min)
                {
                    continue;
                }
                min = nowDist;
                foundTrans = col.transform;
            }

            return foundTrans;
        }

        /// <summary>
        /// Used when the preview is not snapped; the rotation is reset to identity.
        /// </summary>
        private void MoveToNewPos(Vector3 newPos, Quaternion newRot)
        {
            _selfTrans.position = newPos;
            _selfTrans.rotation = newRot;
        }

        /// <summary>
        /// Spawns the next level at the preview's pose and copies the current stability. It parents
        /// the new piece under the last anchor's parent, which is null if the preview never
        /// snapped. SetParent keeps the world pose by default.
        /// </summary>
        public void Build()
        {
            var nextBuilding = Instantiate(_nextBuildingLevel);
            nextBuilding.transform.position = _selfTrans.position;
            nextBuilding.transform.rotation = _selfTrans.rotation;
            nextBuilding.transform.SetParent(_parentTransform);
            nextBuilding.GetComponent<Stability>().SetStability(_stability.GetStability());
            StartCoroutine(CalculateAfterFrame(nextBuilding));
        }

        /// <summary>
        /// Waits one frame, then asks the Building found on the new piece or its parents to
        /// recalculate stability.
        /// </summary>
        private IEnumerator CalculateAfterFrame(GameObject nextBuilding)
        {
            yield return null;
            nextBuilding.GetComponentInParent<Building>().CalcStability();
        }
    }
}

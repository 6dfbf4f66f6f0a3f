/*
 * After waiting two frames, casts a ray down from _rayOriginPoint, ignoring triggers, and parents
 * this object to the first hit that has a BuildUnit.
 */
using System.Collections;
using UnityEngine;
using Core.Building;

namespace Core.Building
{
    public class FurnPlacer : MonoBehaviour
    {
        [SerializeField] private LayerMask _layerMask;
        
        [SerializeField] private Transform _rayOriginPoint;
        [SerializeField] private float _rayDistance = 0.5f;
        private IEnumerator Start()
        {
            yield return null;
            yield return null;
            BuildUnit buildUnit = null;
            var colls = Physics.RaycastAll(_rayOriginPoint.position, Vector3.down, _rayDistance, _layerMask,
                QueryTriggerInteraction.Ignore);
            // RaycastAll does not sort hits by distance, so the first BuildUnit in the array wins,
            // not the nearest.
            for (int i = 0; i < colls.Length; i++)
            {
                buildUnit = colls[i].transform.GetComponent<BuildUnit>();
                if(buildUnit == null) continue;
                transform.SetParent(colls[i].transform);
                break;
            }
        }
    }
}

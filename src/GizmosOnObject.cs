/*
 * Draws a solid gizmo sphere of the serialized radius around this object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GizmosOnObject : MonoBehaviour
{
    [SerializeField]
    private float radius = 3.0f;

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, radius);
    }
}

/*
 * Each frame, places this object on a cubic Bézier curve through four control transforms, at
 * parameter speed. speed is a position along the curve, not a rate, so the object moves only when
 * the control points or the value change.
 */
using UnityEngine;

public class ShipMoverTest : MonoBehaviour
{
    public Transform tP0;
    public Transform tP1;
    public Transform tP2;
    public Transform tP3;

    [SerializeField][Range(0.0f, 1.0f)] private float speed = 0.5f;

    // Update is called once per frame
    private void Update()
    {
        var p0 = tP0.position;
        var p1 = tP1.position;
        var p2 = tP2.position;
        var p3 = tP3.position;
        var floatingObjPos = GetBezQuadPoint(p0, p1, p2,p3, speed);
        transform.position = floatingObjPos;
    }

    /// <summary>
    /// Repeated linear interpolation: three rounds of Lerp take four points down to one; t = 0
    /// returns p0 and t = 1 returns p3.
    /// </summary>
    Vector3 GetBezQuadPoint(Vector3 p0, Vector3 p1, Vector3 p2,Vector3 p3, float t)
    {
        var p01 = Vector3.Lerp(p0, p1, t);
        var p12 = Vector3.Lerp(p1, p2, t);
        var p23 = Vector3.Lerp(p2, p3, t);
        var p012 = Vector3.Lerp(p01, p12, t);
        var p123 = Vector3.Lerp(p12, p23, t);
        var p0123 = Vector3.Lerp(p012, p123, t);
        return p0123;
    }
}

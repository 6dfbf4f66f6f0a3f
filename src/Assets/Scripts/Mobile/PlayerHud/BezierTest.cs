/*
 * Moves this object each frame to the point at parameter _time on the Bézier curve defined by
 * _points, using repeated linear interpolation between neighbouring points.
 */
using UnityEngine;

public class BezierTest : MonoBehaviour
{
    [SerializeField] private Vector3[] _points;

    [SerializeField] [Range(0, 1)] private float _time;

    private void Update()
    {
        transform.position = GetPoint(_points, _time);
    }

    private Vector3 GetPoint(Vector3[] points, float time)
    {
        var ps = points;

        // Each pass lerps neighbours and shrinks the array by one; at t = 0.5, (0,0), (2,2), (4,0)
        // become (1,1), (3,1), then (2,1).
        for (var i = 0; i < points.Length - 1; i++)
        {
            var deltas = new Vector3[ps.Length - 1];

            for (var j = 0; j < deltas.Length; j++)
            {
                deltas[j] = Vector3.Lerp(ps[j], ps[j + 1], time);
            }

            ps = deltas;
        }

        return ps[0];
    }
}

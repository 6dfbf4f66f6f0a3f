/*
 * Shows an animated route line along an A* path between two points. ShowWay snaps both ends to the
 * nearest graph node and asks the Seeker for a path. The callback lifts the points, and a
 * coroutine grows the LineRenderer by one point per frame. Update scrolls the texture and, after
 * the set time, fades the material's alphaFade value. It then redraws the route or destroys this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class WayNotifier: MonoBehaviour
{
    [SerializeField]
    private LineRenderer _trailRenderer;
    private Material _routeMaterial;
    [SerializeField]
    private Seeker _seeker;
    [SerializeField]
    private float _yOffset = 0.25f;
    private bool _isLooping = true;
    private float _fadeTimer;
    private float _currentTimer;
    private float _overralDistance;
    private List<Vector3> _path = new List<Vector3>();

    [ContextMenu("ShowRoute")]
    private void ShowRoute()
    {
        ShowWay(new Vector3(10, 0, 10), new Vector3(-10, 0, -10), 3, 10, true);
    }

    private void Start()
    {
        // The line's first material is cached, because every frame writes its offset and fade.
        _routeMaterial = _trailRenderer.materials[0];
    }

    public void ShowWay(Vector3 positionStart, Vector3 positionEnd, float timer, float samplePositionMaxDistance, bool loop = true)
    {
        // Stops any line still growing from an earlier call before the state is reset.
        StopAllCoroutines();
        _path = new List<Vector3>();
        _routeMaterial = _trailRenderer.materials[0];
        _routeMaterial.SetFloat("alphaFade", 1);
        _fadeTimer = timer;
        _currentTimer = 0;
        var start = AstarPath.active.GetNearest(positionStart).position;
        var end = AstarPath.active.GetNearest(positionEnd).position;

        // A position with infinite magnitude marks a failed lookup, and then no path is requested.
        if (!ValidatePositon(start) || !ValidatePositon(end)) return;
        _isLooping = loop;
        _seeker.StartPath(start, end, ShowWayAfterCalc);
    }

    private void ShowWayAfterCalc(Path path)
    {
        // Cleared before the checks, so an empty or null result leaves no stale points.
        _path.Clear();

        if (path == null) return;
        if (path.vectorPath.Count == 0) return;

        for (int i = 0; i < path.vectorPath.Count; i++)
        {
            Vector3 temp = path.vectorPath[i];
            temp.y += _yOffset;
            _path.Add(temp);
        }
        StartCoroutine(MoveArrow(_fadeTimer));
    }

    private bool ValidatePositon(Vector3 pos)
    {
        return !float.IsInfinity(pos.magnitude);
    }

    private void RepeatWay()
    {
        _routeMaterial.SetFloat("alphaFade", 1);
        _currentTimer = 0;
        StartCoroutine(MoveArrow(_fadeTimer));

    }

    private void Update()
    {

        // Nothing animates until the first point is placed.
        if (_trailRenderer.positionCount == 0) return;

        _currentTimer += Time.deltaTime;
        // Scrolls one texture width per second and wraps at -1 so the offset stays bounded.
        _routeMaterial.mainTextureOffset += new Vector2(-Time.deltaTime, 0);
        if (_routeMaterial.mainTextureOffset.x <= -1f)
        {
            _routeMaterial.mainTextureOffset = new Vector2(0, 0);
        }

        if (_currentTimer > _fadeTimer)
        {
            // The fade drops by one per second. With timer 3, the route shows fully for 3 seconds,
            // then fades from 1 to 0.05 in about 0.95 seconds.
            _routeMaterial.SetFloat("alphaFade", (_routeMaterial.GetFloat("alphaFade") - Time.deltaTime));
            if (_routeMaterial.GetFloat("alphaFade") <= 0.05f)
            {
                if (_isLooping)
                {
                    RepeatWay();
                } else
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    private IEnumerator MoveArrow(float fillTime)
    {
        // Starting again at one point clears any earlier line, which RepeatWay relies on.
        _trailRenderer.positionCount= 1;
        _trailRenderer.SetPosition(0, _path[0]);
        int nextLineCounter = 0;

        for (int i = 0; i < _path.Count - 1; i++)
        {
            Vector3 startPositions = _trailRenderer.GetPosition(nextLineCounter);
            Vector3 positionToMove = _path[i + 1];
            _trailRenderer.positionCount++;
            nextLineCounter++;
            _trailRenderer.SetPosition(nextLineCounter, startPositions);
            Vector3 currentPositions = positionToMove;
            // The new point ends at the next path position, so the line reaches the end after one
            // frame per segment.
            _trailRenderer.SetPosition(nextLineCounter, currentPositions);
            yield return null;
        }

        StopAllCoroutines();

        yield return null;
    }
}

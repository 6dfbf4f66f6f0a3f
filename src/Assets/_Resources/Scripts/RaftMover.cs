/*
 * Moves the raft along a path-found route so its place matches how much of the trip's time has
 * passed. CalculateAndShowRoute asks the Seeker for a path, which arrives later in
 * OnRouteCalculated and fills the route and its line. StartMoving reads the trip from
 * RaftTravelModule, and Update counts the time down and places the raft by the share of the
 * route's length covered.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using Pathfinding;
using UnityEngine;

public class RaftMover : MonoBehaviour
{
    public static RaftMover instance;

    [SerializeField]
    private Seeker _seeker;

    [SerializeField]
    private LineRenderer _routeLine;

    private readonly List<Vector3> _route = new List<Vector3>();
    private RaftTravelModule _raftTravelModule;
    private float _tripTime;
    private float _timeLeft;
    private bool _isMoving;

    public bool IsMoving => _isMoving;

    private void OnEnable()
    {
        // The most recently enabled mover becomes the shared instance.
        instance = this;
    }

    public void SetRaftNearIsland(Vector3 position)
    {
        transform.position = position;
    }

    public void CalculateAndShowRoute(Vector3 start, Vector3 end)
    {
        _seeker.StartPath(start, end, OnRouteCalculated);
    }

    public void ClearRoute()
    {
        _route.Clear();
        _routeLine.positionCount = 0;
    }

    // Sails the shown route for the time the trip has left; a trip that is over (or never began) ends at once.
    public void StartMoving(float timeLeft, bool isTravel = true)
    {
        _raftTravelModule = UnitySharedLogic.Instance.SharedLogic.Get<RaftTravelModule>();
        if (!isTravel || !_raftTravelModule.GetIsTravel())
        {
            OnPathEnd();
            return;
        }

        // Trip length in seconds: a route distance of 50 at 2000 milliseconds per unit gives 100.
        _tripTime = _raftTravelModule.TravelRoute().Distance * RaftTravelModule.MillisecondsPerDistance / 1000f;
        // A positive time is used but clamped to the trip; otherwise the module's own remaining
        // time is taken.
        _timeLeft = timeLeft > 0 ? Mathf.Clamp(timeLeft, 0f, _tripTime) : _raftTravelModule.GetTimeLeft();
        _isMoving = true;
    }

    public void OnPathEnd()
    {
        _isMoving = false;
        ClearRoute();
    }

    private void Update()
    {
        if (!_isMoving)
        {
            return;
        }

        if (!_raftTravelModule.GetIsTravel())
        {
            OnPathEnd();
            return;
        }

        _timeLeft = Mathf.Clamp(_timeLeft - Time.deltaTime, 0f, _tripTime);
        // Time keeps running while no route has arrived, so the raft jumps to its right place once
        // one does.
        if (_route.Count == 0)
        {
            return;
        }

        // With a 100 s trip and 25 s left, progress is 0.75.
        var progress = _tripTime > 0 ? 1f - _timeLeft / _tripTime : 1f;
        var position = GetRoutePoint(progress);
        var direction = position - transform.position;
        // Skipping tiny steps keeps LookRotation from getting a zero vector.
        if (direction.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }

        transform.position = position;
    }

    private void OnRouteCalculated(Path path)
    {
        _route.Clear();
        _route.AddRange(path.vectorPath);
        _routeLine.positionCount = _route.Count;
        _routeLine.SetPositions(_route.ToArray());
    }

    // The point that lies the given part of the route's length along it.
    private Vector3 GetRoutePoint(float progress)
    {
        var length = 0f;
        for (var i = 1; i < _route.Count; i++)
        {
            length += Vector3.Distance(_route[i - 1], _route[i]);
        }

        // Route (0,0,0), (10,0,0), (10,0,10) has length 20; progress 0.75 gives 15, the first
        // segment takes 10, and the point lands halfway along the second, at (10,0,5). Zero-length
        // segments are stepped over.
        var distanceLeft = length * Mathf.Clamp01(progress);
        for (var i = 1; i < _route.Count; i++)
        {
            var segment = Vector3.Distance(_route[i - 1], _route[i]);
            if (distanceLeft <= segment && segment > 0)
            {
                return Vector3.Lerp(_route[i - 1], _route[i], distanceLeft / segment);
            }

            distanceLeft -= segment;
        }

        // Reached when rounding leaves a little distance after the last segment, or when every
        // segment has zero length.
        return _route[_route.Count - 1];
    }
}

/*
 * Links the global map to the raft travel state in RaftTravelModule. On start, it loads route and
 * island definitions and enables islands. It then places the raft either at the start of an
 * ongoing trip, resuming movement, or at the destination island. Travel positions are the nearest
 * A* graph node to each island's swim-to point. ShowStartTripInformationCanvas previews a route
 * and raises onTripCanStart, and StartNewTrip begins a trip. A route flagged ShowLine is drawn via
 * a seeker path request during Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using Pathfinding;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;
using Route = ConcreteSharedLogic.src.Items.Route;

public class TravelManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable, so the most recently enabled manager is the one returned.
    /// </summary>
    public static TravelManager instance;
    
    [SerializeField] private Seeker _seeker;
    [SerializeField] private List<AreaIsland> _allIslands;
    /// <summary>
    /// Replaced in Start by copies of the Island definitions, so inspector contents do not survive.
    /// </summary>
    [SerializeField] private List<Island> _islandConfigs;
    /// <summary>
    /// Replaced in Start from Route definitions, which leaves every ShowLine flag false.
    /// </summary>
    [SerializeField] private List<RouteDistance> _allRoutes;
    
    private Vector3 _routeStart;
    private Vector3 _routeEnd;
    
    private Path _path;
    private LineRenderer _lineRenderer;
    
    private RaftTravelModule _raftTravelModule;

    public Action<AreaIsland, Route, Island> onTripCanStart;
    

    private class TravelInfo
    {
        public string StartIslandName;
        public string EndIslandName;
        public Vector3 StartPosition;
        public Vector3 EndPosition;
    }

    [Serializable]
    private class RouteDistance
    {
        public string From;

        public string To;

        public int Distance;
        
        public int EnergyNeeded;
        
        /// <summary>
        /// Consumed by ShowLineRenderer, which paths and draws a flagged route once and then clears
        /// the flag.
        /// </summary>
        public bool ShowLine;
    }

    [Serializable]
    private class RouteDistanceForJson
    {
        public string From;

        public string To;

        public int Distance;
        
        public int EnergyNeeded;
    }

    private RaftMover _raftMover;
    public List<AreaIsland> AllIslands => _allIslands;

    private void OnEnable()
    {
        instance = this;

        // Paired with the unsubscribe in OnDisable so a disabled manager stops moving the raft on
        // arrival.
        UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<IslandReachedEvent>(IslandReached);
    }

    private void OnDisable()
    {
        UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<IslandReachedEvent>(IslandReached);
    }


    public AreaIsland GetIslandByName(string islandName)
    {
        // First throws if no island has this nameKey.
        return _allIslands.First(c => c.nameKey == islandName);
    }

    private void Start()
    {
        // RaftMover.instance must already be set here. Routes and configs are loaded before
        // SetIslands, which reads _islandConfigs.
        _raftMover = RaftMover.instance;
        _raftTravelModule = UnitySharedLogic.Instance.SharedLogic.Get<RaftTravelModule>();
        GetAllRoutes();
        GetAllIslandConfigs();
        SetIslands();

        var info = SetupCurrentTravelInfo(_raftTravelModule.GetFromTravel(), _raftTravelModule.GetToTravel());
        // During a trip the route is recomputed from start to end and movement resumes with the
        // remaining time; otherwise the path is ended and the raft is placed at the last
        // destination.
        if (_raftTravelModule.GetIsTravel())
        {
            _raftMover.SetRaftNearIsland(info.StartPosition);
            _raftMover.CalculateAndShowRoute(info.StartPosition, info.EndPosition);
            ContinueTrip();
        }
        else
        {
            _raftMover.OnPathEnd();
            _raftMover.SetRaftNearIsland(info.EndPosition);
        }
    }

    private void IslandReached(IslandReachedEvent eventData)
    {
        // On arrival, the raft snaps to the reached island's graph position.
        _raftMover.SetRaftNearIsland(GetIslandSampePositionByName(eventData.IslandName));
    }

    public void ShowStartTripInformationCanvas(string destinationNameKey)
    {
        if (_allIslands == null)
        {
            Debug.LogWarning("ALL ISLANDS CONFIG IS NULL");
            return;
        }

        // No new route preview while a trip is in progress.
        if (_raftTravelModule.GetIsTravel())
        {
            return;
        }

        // The preview starts from the module's From island and goes to the chosen destination.
        var info = SetupCurrentTravelInfo(_raftTravelModule.GetFromTravel(), destinationNameKey);
        _raftMover.CalculateAndShowRoute(info.StartPosition, info.EndPosition);

        OnTripCanStart(destinationNameKey);
    }

    public void ClearRoute()
    {
        _raftMover.ClearRoute();
    }

    public void StartNewTrip(string destinationName, bool asFastTravel, int energyNeeded = 0)
    {
        if (asFastTravel)
        {
            // Fast-travel energy is set before the trip starts, and only when asFastTravel is
            // true.
            _raftTravelModule.SetFastTravel(energyNeeded);
        }

        _raftTravelModule.StartTravelTo(destinationName);
        _raftMover.StartMoving(0);
    }

    public void ContinueTrip()
    {
        _raftMover.StartMoving(_raftTravelModule.GetTimeLeft(), _raftTravelModule.GetIsTravel());
    }

    private TravelInfo SetupCurrentTravelInfo(string startIslandName, string endIslandName)
    {
        var info = new TravelInfo
        {
            StartIslandName = startIslandName,
            EndIslandName = endIslandName,
            StartPosition = GetIslandSampePositionByName(startIslandName),
            EndPosition = GetIslandSampePositionByName(endIslandName)
        };

        return info;
    }

    private void SetIslands()
    {
        foreach (var island in _islandConfigs)
        {
            var islandObject = _allIslands.Find(x => x.nameKey == island.Id);
            if (islandObject == null)
                continue;
            
            islandObject.SetIsland(island.Enabled);
        }
    }

    private void GetAllRoutes()
    {
        _allRoutes = new List<RouteDistance>();

        var allRoutes = Definitions.GetAll<Route>();

        foreach (var route in allRoutes)
        {
            var rd = new RouteDistance
            {
                From = route.From, To = route.To, Distance = route.Distance, EnergyNeeded = route.EnergyNeeded
            };

            _allRoutes.Add(rd);
        }
    }

    public List<Route> GetAllRoutesFromTo(string from, string to)
    {
        var currentRoutes = new List<Route>();

        foreach (var routeDistance in _allRoutes)
        {
            // Matches routes in either direction and returns new Route objects built from the
            // stored data.
            if ((routeDistance.From == from && routeDistance.To == to) || (routeDistance.From == to && routeDistance.To == from))
            {
                var route = new Route
                {
                    From = routeDistance.From,
                    To = routeDistance.To,
                    Distance = routeDistance.Distance,
                    EnergyNeeded = routeDistance.EnergyNeeded
                };

                currentRoutes.Add(route);
            }
        }

        return currentRoutes;
    }

    public AreaIsland GetCurrentIsland()
    {
        // The current island is the module's To island, which is the destination of the latest
        // trip.
        return _allIslands.Find(x => x.nameKey == _raftTravelModule.GetToTravel());
    }

    public Route GetRoute()
    {
        return _raftTravelModule.TravelRoute();
    }

    public Route GetRouteTo(string to)
    {
        return _raftTravelModule.GetRoute(GetCurrentIsland().nameKey, to);
    }

    private Vector3 GetIslandSampePositionByName(string islandName)
    {
        // Snapping to the nearest A* node keeps raft start and end points on the navigable graph.
        var trueIslandPos = _allIslands.FirstOrDefault(x => x.nameKey == islandName).GetSwimToPoint();
        var point = AstarData.active.GetNearest(trueIslandPos);
        return point.position;
    }


    private void GetAllIslandConfigs()
    {
        _islandConfigs = new List<Island>();
        
        var allConfigs = Definitions.GetAll<Island>();

        foreach (var config in allConfigs)
        {
            // Stores Copy() results rather than the definition objects themselves.
            _islandConfigs.Add(config.Copy());
        }
    }

    public Island GetCurrentIslandConfig()
    {
        return GetIslandConfig(GetCurrentIsland().nameKey);
    }
    
    public Island GetIslandConfig(string islandName)
    {
        return _islandConfigs.Find(x => x.Id == islandName);
    }

    public Transform GetIslandTrans(string islandName)
    {
        return _allIslands.Find(x => x.nameKey == islandName).transform;
    }

    private void OnTripCanStart(string destinationNameKey)
    {
        var area = _allIslands.FirstOrDefault(x => x.nameKey == destinationNameKey);
        // area is null when no island has this name; the route comes from the module, not from
        // _allRoutes.
        onTripCanStart?.Invoke(area, _raftTravelModule.TravelRoute(destinationNameKey), GetIslandConfig(destinationNameKey));
    }

    private void Update()
    {
        ShowLineRenderer();
    }

    private void ShowLineRenderer()
    {
        if (_lineRenderer == null)
        {
            _lineRenderer = GetComponent<LineRenderer>();
        }

        // Only the first flagged route starts a path request; the next loop clears every flag, so
        // each request is sent once rather than every frame.
        foreach (var route in _allRoutes)
        {
            if (route.ShowLine)
            {
                _routeStart = AstarData.active.GetNearest(_allIslands.Find(x => x.nameKey == route.From).transform.position).position;
                _routeEnd = AstarData.active.GetNearest(_allIslands.Find(x => x.nameKey == route.To).transform.position).position;
                _seeker.StartPath(_routeStart, _routeEnd, ShowLineRendDone);
                break;
            }
        }

        foreach (var range in _allRoutes)
        {
            if (range.ShowLine)
            {
                range.ShowLine = false;
            }
        }
    }

    private void ShowLineRendDone(Path path)
    {
        _path = path;
        // Runs when the seeker finishes, then copies the path's points into the line renderer.
        _lineRenderer.positionCount = _path.vectorPath.Count;
        _lineRenderer.SetPositions(_path.vectorPath.ToArray());
    }
}

/*
 * Tracks which global map regions are unlocked and derives the camera bounds from them. Start
 * syncs each area with GlobalMapRegionModule, computes the bounds and listens for
 * IslandReachedEvent. Reaching an area's needed lighthouse unlocks it, flies the camera there and
 * fades its region material. Only after the fade are the bounds recomputed and the region state
 * saved. CameraMover reads the bounds through GetClampedVector3 and CanMoveCam.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ConcreteSharedLogic.src;
using UnityEngine.UI;
using ConcreteSharedLogic.Modules;
using DG.Tweening;
using TMPro;

public class AreaManager : MonoBehaviour
{
    [Serializable]
    private class MoveAreaClass
    {
        public float maxX;
        public float maxZ;
        public float minX;
        public float minZ;
    }

    [SerializeField]
    private List<AreaModel> _areas;
    private MoveAreaClass _moveArea = new MoveAreaClass();
    public static AreaManager instance;
    /// <summary>
    /// Margin beyond the bounds within which CanMoveCam still lets a drag start.
    /// </summary>
    private float _camMoveDelta = 10;
    private float _maxX;
    private float _maxZ;

    private GlobalMapRegionModule _globalMapRegionModule;

    private void Start()
    {
        instance = this;

        _globalMapRegionModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<GlobalMapRegionModule>();

        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.SubscribeTo<IslandReachedEvent>(OnIslandReached);

        SetAllRegions();
        CalculateMoveArea();
    }

    private void OnDisable()
    {
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.UnSubscribeTo<IslandReachedEvent>(OnIslandReached);
    }

    private void SetAllRegions()
    {
        foreach (var area in _areas)
        {
            // Pushes the inspector flag to the module, then reads back whether the module counts
            // the region active, so the module's answer wins.
            _globalMapRegionModule.SetRegion(area.AreaName.ToString(), area.AreaEnabled);
            area.AreaEnabled = _globalMapRegionModule.IsRegionActive(area.AreaName.ToString());
        }
    }

    private void OnIslandReached(IslandReachedEvent eventData)
    {
        foreach (var area in _areas)
        {
            // Only areas that are still locked react, so a repeated event does nothing.
            if (area.NeededLighthouse == eventData.IslandName)
            {
                if (area.AreaEnabled == false)
                {
                    EnableArea(area);
                }
            }
        }
    }

    [ContextMenu("Show Area")]
    public void EnableArea(AreaModel area)
    {
        area.AreaEnabled = true;
        Core.GlobalMap.CameraMover.Instance.SetPositionToMove(area.LookPoint);
        StartCoroutine(SmoothChangeMaterial(area));
    }

    private IEnumerator SmoothChangeMaterial(AreaModel area)
    {
        var _materialBlend = 1f;
        // The blend runs from 1 down by frame time each frame, taking about one second, until it
        // drops below 0.
        while (_materialBlend >= 0)
        {
            area._regionMaterial.SetFloat("_blend", _materialBlend);
            _materialBlend -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        CalculateMoveArea();
        _globalMapRegionModule.ActivateDeactivateRegion(area.AreaName.ToString(), area.AreaEnabled);
        // Ends every coroutine on this component, including fades of other areas still running.
        StopAllCoroutines();

        yield break;
    }

    [ContextMenu("Calculate Area")]
    private void CalculateMoveArea()
    {
        // Locked areas get blend 1 and add nothing, while enabled ones get blend 0 and widen the
        // bounds. The bounds start at zero and only grow, so they always include the origin and
        // never shrink.
        foreach (var area in _areas)
        {
            if (!area.AreaEnabled)
            {
                area._regionMaterial.SetFloat("_blend", 1);
                continue;
            }

            area._regionMaterial.SetFloat("_blend", 0);

            if (area.MaxX > _moveArea.maxX)
                _moveArea.maxX = area.MaxX;

            if (area.MinX < _moveArea.minX)
                _moveArea.minX = area.MinX;

            if (area.MaxZ > _moveArea.maxZ)
                _moveArea.maxZ = area.MaxZ;

            if (area.MinZ < _moveArea.minZ)
                _moveArea.minZ = area.MinZ;
        }
    }

    public Vector3 GetClampedVector3(Vector3 position)
    {
        var xValue = Mathf.Clamp(position.x, _moveArea.minX, _moveArea.maxX);
        var zValue = Mathf.Clamp(position.z, _moveArea.minZ, _moveArea.maxZ);

        // Y is always 0, so callers add back their own height, as CameraMover does with
        // _camOffset.
        var clampedVector = new Vector3(xValue, 0, zValue);

        return clampedVector;
    }

    public bool CanMoveCam(Vector3 camPos)
    {
        // Strict comparisons with a margin of 10: with maxX 100, x passes up to but not including
        // 110.
        var ableX = camPos.x < _moveArea.maxX + _camMoveDelta && camPos.x > _moveArea.minX - _camMoveDelta;
        var ableZ = camPos.z < _moveArea.maxZ + _camMoveDelta && camPos.z > _moveArea.minZ - _camMoveDelta;

        return ableX && ableZ;
    }

    private void OnDrawGizmos()
    {
        foreach (var area in _areas)
        {
            Gizmos.DrawSphere(new Vector3(area.MaxX, 0, area.MaxZ), 1);
            Gizmos.DrawSphere(new Vector3(area.MaxX, 0, area.MinZ), 1);
            Gizmos.DrawSphere(new Vector3(area.MinX, 0, area.MinZ), 1);
            Gizmos.DrawSphere(new Vector3(area.MinX, 0, area.MaxZ), 1);

            Gizmos.DrawSphere((Vector3)area.LookPoint, 1);
        }
    }
}
[Serializable]
public class AreaModel
{
    /// <summary>
    /// The arguments map top to MaxX, bottom to MinX, right to MaxZ and left to MinZ.
    /// </summary>
    public AreaModel(GlobalMapRegionModule.Areas name, float top, float bottom, float right, float left)
    {
        AreaName = name;
        MaxX = top;
        MinX = bottom;
        MaxZ = right;
        MinZ = left;
    }
    public GlobalMapRegionModule.Areas AreaName;
    public bool AreaEnabled = false;

    public string NeededLighthouse;

    public AreaIsland[] _islandInArea;

    public float MaxX;
    public float MinX;

    public float MaxZ;
    public float MinZ;

    public Vector3 LookPoint;

    public Material _regionMaterial;
}

/*
 * Moves one building piece through its levels. At level 0 a coroutine makes the colliders
 * triggers, turns navmesh cutting off and moves the piece each frame through PreBuildingUnit.
 * Build raises the level and restarts that coroutine, which fades the level's preview body in with
 * a shader float over about one second and then shows the finished body. InitVoid sets a level at
 * once with no animation. Stability calls are passed on to the StabilityUnit.
 */
using Core.Interactions;
using System;
using System.Collections;
using Core.Building;
using DarkTonic.MasterAudio;
using Pathfinding;
using UnityEngine;

namespace Core.Building
{
    public class BuildUnit : AbstractStability, IRemovable
    {
        public static Action OnTutorBuild = delegate { };

        /// <summary>
        /// True once the Init coroutine has run to its end and cleared _init, or when Start skipped
        /// it because the level was already above 0.
        /// </summary>
        public bool IsCompleteBuilding => _init == null;

        [SerializeField] private BuildPathBad _pathEnum;
        [SerializeField] private string _path;
        [SerializeField] private int _buildID;
        [SerializeField] private PreBuildingUnit _preBuilding;
        [SerializeField] private StabilityUnit _stability;
        [SerializeField] private BuildLevel[] _levels;
        [SerializeField] private int _actualLevel;
        [SerializeField] private Collider[] _colls;
        private PermanentRotation[] _rotations;
        private IEnumerator _init;

        public int GetLevel()
        {
            return _actualLevel;
        }

        public string GetPath()
        {
            return _path;
        }

        public byte GetEnumPath()
        {
            return (byte) _pathEnum;
        }

        public void SetBuildID(int ID)
        {
            _buildID = ID;
        }

        public int GetBuildID()
        {
            return _buildID;
        }

        [ContextMenu("GetAllColls")]
        private void GetAllColls()
        {
            _colls = GetComponentsInChildren<Collider>();
        }

        private void Start()
        {
            _rotations = GetComponentsInChildren<PermanentRotation>(true);
            // Pieces that start above level 0 skip the placement coroutine and keep the bodies
            // already set, for example by InitVoid.
            if (_actualLevel > 0)
            {
                return;
            }

            if (_init != null)
            {
                StopCoroutine(_init);
            }

            _init = Init(_actualLevel);
            StartCoroutine(_init);
        }


        [ContextMenu("Build")]
        public void Build()
        {
            // Levels are indexed from 0, so with three levels Build does nothing once _actualLevel
            // is 2.
            if (_actualLevel >= _levels.Length - 1)
            {
                return;
            }

            OnTutorBuild();
            MasterAudio.PlaySound3DFollowTransform("Build_Wood", transform);
            _actualLevel++;
            // Stopping the running coroutine is what ends the level 0 placement loop, which has no
            // exit of its own.
            if (_init != null)
            {
                StopCoroutine(_init);
            }

            _init = Init(_actualLevel);
            StartCoroutine(_init);

            if (GetComponent<PreBuildColor>())
            {
                GetComponent<PreBuildColor>().enabled = false;
            }
        }

        [ContextMenu("Remove")]
        public void Remove()
        {
            MasterAudio.PlaySound3DFollowTransform("Build_Remove", transform);
            _stability.Remove(transform, this);
        }

        /// <summary>
        /// Sets a level at once with no fade or placement: all listed colliders become solid and
        /// only that level's finished body is shown.
        /// </summary>
        public void InitVoid(int level)
        {
            _actualLevel = level;
            for (var i = 0; i < _colls.Length; i++)
            {
                _colls[i].isTrigger = false;
            }

            for (var i = 0; i < _levels.Length; i++)
            {
                _levels[i].SetBuildBody(_actualLevel == i);
            }
        }

        public IEnumerator Init(int level)
        {
            for (var i = 0; i < _levels.Length; i++)
            {
                _levels[i].SetBuildBody(_actualLevel == i);
            }

            this._actualLevel = level;
            bool isPreBuild = _actualLevel == 0;
            var comp = GetComponent<NavmeshCut>();
            if (comp)
            {
                comp.enabled = !isPreBuild;
            }

            for (var i = 0; i < _colls.Length; i++)
            {
                _colls[i].isTrigger = isPreBuild;
            }

            // At level 0 this loop never exits, so the preview follows the camera every frame
            // until Build stops the coroutine.
            while (isPreBuild)
            {
                _preBuilding.UpdatePosition(_stability, this, transform, _rotations);
                yield return null;
            }

            _levels[_actualLevel].SetBuildBody(false);
            _levels[_actualLevel].SetPreBuildBody(true);
            float time = 0;
            var rend = _levels[_actualLevel].GetPreBuildRend();
            // time starts at 0 and grows by frame time, so the blend runs from 0 to 1 over about
            // one second; at 60 frames per second that is about 60 frames.
            while (time <= 1)
            {
                time += Time.deltaTime;
                rend.material.SetFloat("_preBuildBlend", Mathf.Lerp(0, 1, time));
                yield return null;
            }

            _levels[_actualLevel].SetBuildBody(true);
            _levels[_actualLevel].SetPreBuildBody(false);

            _init = null;
        }

        public void CalculateStability()
        {
            _stability.CalculateStability(this, transform);
        }

        public StabilityUnit GetStabilityUnit()
        {
            return _stability;
        }

        public override float GetStability()
        {
            return _stability.GetStability();
        }

        public void SetStability(float stability)
        {
            _stability.SetStability(stability);
        }
    }
}

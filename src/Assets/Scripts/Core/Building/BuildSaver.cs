/*
 * Stores placed build units as flat BuildContainer records in BuildModule and rebuilds the scene
 * from them. Start loads whatever the module holds. Save walks every BuildUnit below this object,
 * renumbers the units 1..n and records each unit's local pose, stability, prefab path, level and
 * parent ID, where 0 means no BuildUnit parent. Load works in two passes: it first instantiates
 * every record, then restores parents and local poses, because a parent must exist before a child
 * can be attached to it.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using UnityEngine;
using Pathfinding;
using Object = UnityEngine.Object;

namespace Core.Building
{
    public class BuildSaver : MonoBehaviour
    {
        private BuildModule _buildModule;

        private void Start()
        {
            _buildModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<BuildModule>();
            Load(_buildModule.GetContainers());
        }

        [ContextMenu("Save")]
        public void Save()
        {
            BuildUnit[] stabs = GetComponentsInChildren<BuildUnit>();
            BuildContainer[] containers = new BuildContainer[stabs.Length];

            for (int i = 0; i < stabs.Length; i++)
            {
                containers[i] = new BuildContainer();
                // IDs are assigned in their own pass so the parent IDs read in the next loop are
                // already the new ones. For example, a child of the third unit found gets
                // BuildParentID 3.
                stabs[i].SetBuildID(i + 1);
            }

            for (int i = 0; i < stabs.Length; i++)
            {
                var localPos = stabs[i].transform.localPosition;
                containers[i].LocalPositionX = localPos.x;
                containers[i].LocalPositionY = localPos.y;
                containers[i].LocalPositionZ = localPos.z;

                var localRot = stabs[i].transform.localEulerAngles;
                containers[i].LocalRotationX = localRot.x;
                containers[i].LocalRotationY = localRot.y;
                containers[i].LocalRotationZ = localRot.z;

                containers[i].Stability = stabs[i].GetStability();
                containers[i].BuildPath = stabs[i].GetEnumPath();
                containers[i].BuildID = stabs[i].GetBuildID();
                containers[i].Level = stabs[i].GetLevel();
                
                // A parent without a BuildUnit, such as this saver, is recorded as 0.
                var parent = stabs[i].transform.parent.GetComponent<BuildUnit>();

                if (parent == null)
                    containers[i].BuildParentID = 0;
                else
                    containers[i].BuildParentID = parent.GetBuildID();
            }

            // The whole array replaces what the module held.
            _buildModule.SetContainers(containers);
        }

        public void Load(BuildContainer[] containers)
        {
            // Indices match containers; skipped records leave null entries here.
            BuildUnit[] stabs = new BuildUnit[containers.Length];

            for (int i = 0; i < containers.Length; i++)
            {
                // Records with level 0 are not created. Their children find no parent in the
                // second pass and are attached to this saver.
                if (containers[i].Level == 0)
                    continue;

                // The stored number is cast to BuildPathBad, and that enum name forms the resource
                // path under "Builds/".
                string path = "Builds/" + (BuildPathBad)containers[i].BuildPath;
                var loadedBuild = Resources.Load<GameObject>(path);
                var newBuild = Object.Instantiate(loadedBuild);
                var stab = newBuild.GetComponent<BuildUnit>();
                // Stability and ID come from the record rather than being recalculated.
                stab.SetStability(containers[i].Stability);
                stab.SetBuildID(containers[i].BuildID);
                stabs[i] = stab;

                stab.InitVoid(containers[i].Level);

                // On a loaded piece, PreBuildColor is turned off and NavmeshCut is turned on.
                if (newBuild.GetComponent<PreBuildColor>())
                    newBuild.GetComponent<PreBuildColor>().enabled = false;
                
                if (newBuild.GetComponent<NavmeshCut>())
                    newBuild.GetComponent<NavmeshCut>().enabled = true;
            }

            for (int i = 0; i < stabs.Length; i++)
            {
                if (stabs[i] == null)
                    continue;

                // Each lookup is a linear scan, so restoring n units takes on the order of n²
                // comparisons.
                BuildUnit parent = GetStabByID(containers[i].BuildParentID, stabs);

                // The parent is set before the local position and rotation so both are read in the
                // parent's space.
                if (parent != null)
                    stabs[i].transform.SetParent(parent.transform);
                else
                    stabs[i].transform.SetParent(transform);

                Vector3 localPos = new Vector3(containers[i].LocalPositionX, containers[i].LocalPositionY,
                    containers[i].LocalPositionZ);
                stabs[i].transform.localPosition = localPos;

                Vector3 localRot = new Vector3(containers[i].LocalRotationX, containers[i].LocalRotationY,
                    containers[i].LocalRotationZ);
                stabs[i].transform.localEulerAngles = localRot;

                // Inactive children are included. SetAngle runs after the final rotation is
                // applied.
                PermanentRotation[] rotations = stabs[i].GetComponentsInChildren<PermanentRotation>(true);

                for (int j = 0; j < rotations.Length; j++)
                {
                    rotations[j].SetAngle();
                }
            }
        }

        /// <summary>
        /// Returns the first match. Saved IDs start at 1, so a parent ID of 0 finds nothing and
        /// returns null.
        /// </summary>
        private BuildUnit GetStabByID(int ID, BuildUnit[] stabs)
        {
            for (int i = 0; i < stabs.Length; i++)
            {
                if (stabs[i] != null && stabs[i].GetBuildID() == ID)
                    return stabs[i];
            }

            return null;
        }
    }
}

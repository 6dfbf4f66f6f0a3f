/*
 * Shows a preview piece for the selected toggle without any cost or placement step. Each handler
 * loads a named prefab from "Builds/PreBuilds/" one frame after its toggle turns on and holds it
 * in _actualObject; turning the toggle off or disabling the component destroys the preview.
 * OnEnable replays the toggles that are already on so the preview is restored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Core.Building
{
    public class BuildingManager : MonoBehaviour
    {
        private GameObject _actualObject;
        /// <summary>
        /// Every prefab name from the handlers is appended to this folder.
        /// </summary>
        private string _defaultPath = "Builds/PreBuilds/";

        [ContextMenu("RemoveAll")]
        public void RemoveAll()
        {
            DestroyActual();
        }

        /// <summary>
        /// The handlers differ only in the prefab name they pass.
        /// </summary>
        public void GetFound(bool state)
        {
            StartCoroutine(GetAfterFrame(state, "FoundWoodPreBuild"));
        }

        public void GetColumn(bool state)
        {
            StartCoroutine(GetAfterFrame(state, "ColumnWoodPreBuild"));
        }

        public void GetStair(bool state)
        {
            StartCoroutine(GetAfterFrame(state, "StairWoodPreBuild"));
        }

        public void GetWall(bool state)
        {
            StartCoroutine(GetAfterFrame(state, "WallFabrickPreBuild"));
        }

        public void GetWallWindow(bool state)
        {
            StartCoroutine(GetAfterFrame(state, "WallFabrickWindowPreBuild"));
        }

        public void GetWallDoor(bool state)
        {
            StartCoroutine(GetAfterFrame(state, "WallFabrickDoorPreBuild"));
        }

        public void GetHalfWall(bool state)
        {
            StartCoroutine(GetAfterFrame(state, "HalfWallFabrickPreBuild"));
        }

        /// <summary>
        /// The one-frame delay lets an off event from the same frame remove the old preview before
        /// the new one is created.
        /// </summary>
        public IEnumerator GetAfterFrame(bool state, string name)
        {
            if (state)
            {
                yield return null;
                InstantiateObject(name);
            }
            else
            {
                DestroyActual();
            }
        }

        private void OnEnable()
        {
            SetStartBuild();
        }

        /// <summary>
        /// Only the enabled flag is checked here. Inactive toggles are skipped by
        /// GetComponentsInChildren.
        /// </summary>
        public void SetStartBuild()
        {
            if (!enabled)
                return;

            Toggle[] toggles = GetComponentsInChildren<Toggle>();
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i].isOn)
                    toggles[i].onValueChanged.Invoke(true);
            }
        }

        private void OnDisable()
        {
            DestroyActual();
        }

        private void DestroyActual()
        {
            if (_actualObject != null)
                Destroy(_actualObject);
        }

        /// <summary>
        /// A missing prefab leaves the current preview in place; a found one replaces it.
        /// </summary>
        public void InstantiateObject(string path)
        {
            var obj = Resources.Load<GameObject>(_defaultPath + path);
            
            if (obj == null)
                return;
            
            DestroyActual();
            _actualObject = Instantiate(obj);
        }
    }
}

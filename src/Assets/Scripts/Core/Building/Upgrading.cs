/*
 * Replaces a building piece with its next-level prefab. UpgradeBuild runs a coroutine that spawns
 * the replacement and waits a frame. It then gives the replacement this object's parent, local
 * position and rotation, and waits another frame. Next it copies this piece's stability value onto
 * the replacement and moves over the child pieces that carry a Stability component. Finally it
 * destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Building
{
    public class Upgrading : MonoBehaviour
    {
        [SerializeField] private GameObject _nextLevelObject;
        private GameObject _nextLevelObjectTemp;

        /// <summary>
        /// ContextMenu lets the upgrade be triggered from the component's menu in the Unity editor.
        /// </summary>
        [ContextMenu("UpgradeBuild")]
        public void UpgradeBuild()
        {
            StartCoroutine(BuildUpgrading());
        }

        private IEnumerator BuildUpgrading()
        {
            yield return PlaceNextLevelObject();
            Stability nextLevelStab = _nextLevelObjectTemp.GetComponent<Stability>();
            Stability stab = GetComponent<Stability>();
            nextLevelStab.SetStability(stab.GetStability());
            ReplaceChildren();
            Destroy(gameObject);
        }

        private IEnumerator PlaceNextLevelObject()
        {
            _nextLevelObjectTemp = Instantiate(_nextLevelObject);
            yield return null;
            _nextLevelObjectTemp.transform.SetParent(transform.parent);
            _nextLevelObjectTemp.transform.localPosition = transform.localPosition;
            _nextLevelObjectTemp.transform.localRotation = transform.localRotation;

            yield return null;
        }

        private void ReplaceChildren()
        {
            // Children are collected first because reparenting inside the index loop would shrink
            // childCount and skip entries. Children without Stability stay here and are destroyed
            // with this object.
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Stability stability = transform.GetChild(i).GetComponent<Stability>();
                if (stability == null)
                    continue;

                children.Add(stability.transform);
            }

            for (int i = 0; i < children.Count; i++)
            {
                children[i].SetParent(_nextLevelObjectTemp.transform);
            }
        }
    }
}

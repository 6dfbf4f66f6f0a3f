/*
 * Lifts chosen UI objects onto the helper overlay while a helper message is shown and puts them
 * back afterwards. When HelperController reports a completed condition, the first BinderData entry
 * with that message type has its objects' parent, sibling index, scale and anchored position
 * cached. The objects are then reparented under the overlay, optionally with a click trigger that
 * closes the message. When HelperUIController reports that its view has turned inactive, the
 * objects are restored from that cache. _lastActiveData links the two events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameUI.Helper
{
    /// <summary>
    /// One inspector-configured group of objects to lift for a message type. CachedData and
    /// AddedUIComponents are filled at runtime; a Dictionary is not serialized by Unity.
    /// </summary>
    [Serializable]
    public sealed class BinderData
    {
        public bool CanCloseHelperWindow;
        public HelperSystem.HelperMessageType MessageType;
        public List<GameObject> Objects;
        public Dictionary<int, BinderCache> CachedData;
        public List<Component> AddedUIComponents;
    }


    /// <summary>
    /// Immutable snapshot of where an object sat before it was moved, keyed in CachedData by the
    /// object's instance ID.
    /// </summary>
    public sealed class BinderCache
    {
        public readonly Transform ObjectParent;
        public readonly int SiblingID;
        public readonly Vector3 Scale;
        public readonly Vector3 AnchoredPosition;

        public BinderCache(Transform parent, int siblingID, Vector3 scale, Vector3 anchoredPosition)
        {
            ObjectParent = parent;
            SiblingID = siblingID;
            Scale = scale;
            AnchoredPosition = anchoredPosition;
        }
    }


    public class HelperUIBinder : MonoBehaviour
    {
        [SerializeField]
        private List<BinderData> _bindedData;
        /// <summary>
        /// The group currently on the overlay. It is cleared after that group is restored, so a
        /// later hide with no lifted objects does nothing.
        /// </summary>
        private BinderData _lastActiveData;

        private void OnEnable()
        {
            HelperSystem.HelperController.Instance.OnCompleteCondition += OnConditionCompleteHelper;
            HelperUIController.OnViewStateChanged += OnHelperViewStateChangedHandler;
        }

        private void OnDisable()
        {
            HelperSystem.HelperController.Instance.OnCompleteCondition -= OnConditionCompleteHelper;
            HelperUIController.OnViewStateChanged -= OnHelperViewStateChangedHandler;
        }

        /// <summary>
        /// Only the first entry with a matching message type is lifted. Caching must come before
        /// moving, or the overlay itself would be recorded as the original parent.
        /// </summary>
        private void OnConditionCompleteHelper(HelperSystem.HelperMessageType messageType)
        {
            for (int i = 0; i != _bindedData.Count; ++i)
            {
                BinderData data = _bindedData[i];
                if (data.MessageType == messageType)
                {
                    _lastActiveData = data;
                    CacheDataValues(data);
                    MoveObjectsToHelperCanvas(data);
                    break;
                }
            }
        }

        private void MoveObjectsToHelperCanvas(BinderData data)
        {
            Transform parent = HelperSystem.HelperController.Instance.UIController.ParentForExternalUI;
            if (data.AddedUIComponents == null)
            {
                data.AddedUIComponents = new List<Component>();
            }
            // SetParent keeps world position by default, so the object stays on screen where it
            // was while moving to the overlay's hierarchy.
            foreach (GameObject o in data.Objects)
            {
                o.transform.SetParent(parent);

                // Each added EventTrigger is recorded so it can be destroyed when the object is
                // restored.
                if (data.CanCloseHelperWindow)
                {
                    EventTrigger trigger = o.AddComponent<EventTrigger>();
                    trigger.triggers.Add(GetUITrigger());
                    data.AddedUIComponents.Add(trigger);
                }
            }
        }

        /// <summary>
        /// The parent is restored first and the sibling index, scale and anchored position after
        /// it, because reparenting while keeping world position rewrites those local values. Every
        /// object must have been cached before, or the dictionary lookup throws.
        /// </summary>
        private void MoveObjectsBackToParent(BinderData data)
        {
            foreach (GameObject o in data.Objects)
            {
                BinderCache cache = data.CachedData[o.GetInstanceID()];
                RectTransform tranfrom = o.transform as RectTransform;
                tranfrom.SetParent(cache.ObjectParent);
                tranfrom.SetSiblingIndex(cache.SiblingID);
                tranfrom.localScale = cache.Scale;
                tranfrom.anchoredPosition = cache.AnchoredPosition;

                foreach (Component addedComponent in data.AddedUIComponents)
                {
                    Destroy(addedComponent);
                }
            }
            _lastActiveData = null;
        }

        /// <summary>
        /// Objects already cached are skipped. If the condition fires again while they still sit on
        /// the overlay, their first recorded home is kept rather than the overlay.
        /// </summary>
        private void CacheDataValues(BinderData data)
        {
            if (data.CachedData == null)
            {
                data.CachedData = new Dictionary<int, BinderCache>();
            }

            foreach (GameObject o in data.Objects)
            {
                //--already cached, skip this one
                if (data.CachedData.ContainsKey(o.GetInstanceID()))
                {
                    continue;
                }
                RectTransform t = o.transform as RectTransform;
                BinderCache cache = new BinderCache(o.transform.parent, t.GetSiblingIndex(), t.localScale, t.anchoredPosition);
                data.CachedData.Add(o.GetInstanceID(), cache);
            }
        }

        /// <summary>
        /// Builds a pointer-click entry whose callback hides the helper message. The click data
        /// passed in is ignored.
        /// </summary>
        private EventTrigger.Entry GetUITrigger()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry()
            {
                eventID = EventTriggerType.PointerClick,
            };
            entry.callback.AddListener(data =>
                {
                    EventTriggerCallback();
                });
            return (entry);
        }

        private void EventTriggerCallback()
        {
            HelperSystem.HelperController.Instance.UIController.HideMessage();
        }

        /// <summary>
        /// Objects are restored only when the view becomes inactive and something is currently
        /// lifted.
        /// </summary>
        private void OnHelperViewStateChangedHandler(bool isActive, GameObject view)
        {
            if (!isActive && _lastActiveData != null)
            {
                MoveObjectsBackToParent(_lastActiveData);
            }
        }
    }
}

/*
 * Moves the helper highlight hole and the gesture hand onto a target UI object when a helper
 * condition completes. It is configured with the same BinderData list type as HelperUIBinder, but
 * it uses only each entry's message type and first object. Positions are copied in world space, so
 * the hole lines up with the object wherever it sits in the layout.
 */
using System.Collections.Generic;
using HelperSystem;
using HelperSystem.Utils;
using UnityEngine;

namespace GameUI.Helper
{
    public sealed class HelperUIHoleCorrector : MonoBehaviour
    {
        [SerializeField]
        private List<BinderData> _bindedData;

        private void OnEnable()
        {
            HelperController.Instance.OnCompleteCondition += OnCompleteConditionHandler;
        }

        private void OnDisable()
        {
            HelperController.Instance.OnCompleteCondition -= OnCompleteConditionHandler;
        }

        /// <summary>
        /// Only the first matching entry is used, and its Objects list must not be empty. The
        /// gesture root must have at least one child, because child 0 is treated as the hand. Its x
        /// scale is recomputed from the new position the same way HelperUIController.SetGesture
        /// does it.
        /// </summary>
        private void OnCompleteConditionHandler(HelperMessageType messageType)
        {
            for (int i = 0; i != _bindedData.Count; ++i)
            {
                if (_bindedData[i].MessageType == messageType)
                {
                    BinderData data = _bindedData[i];
                    GameObject go = data.Objects[0];

                    RectTransform highlight = HelperController.Instance.UIController.HighlightBG;
                    highlight.position = go.transform.position;

                    Transform gestureTransform = HelperController.Instance.UIController.GestureRoot;
                    gestureTransform.position = go.transform.position;

                    Transform _gestureManager = gestureTransform.GetChild(0);
                    if(_gestureManager != null)
                    {
                        _gestureManager.localScale = new Vector3(HelperUtils.GetSide(gestureTransform.position), _gestureManager.localScale.y, _gestureManager.localScale.z);
                    }
                    break;
                }
            }
        }
    }
}

/*
 * A helper step that shows its configured message and completes when that message view is hidden.
 * Execute subscribes to the static view-state event before showing the message. The handler
 * ignores shown notifications, unsubscribes on the first hide, and then raises completion.
 */
using System;
using GameUI.Helper;
using UnityEngine;

namespace HelperSystem.Actions
{
    public class ActionBasic : AbstractHelperAction
    {
        private readonly bool _activateOptionalBlock;

        public ActionBasic(Action<HelperMessageType> callback, HelperMessageType messageType, bool activateOptionalBlock = true)
        {
            OnCompleteAction = callback;

            _messageType = messageType;
            _activateOptionalBlock = activateOptionalBlock;
        }

        public override void Execute()
        {
            // The handler is subscribed before ShowMessage, so a state change raised during the
            // show call is not missed.
            HelperUIController.OnViewStateChanged += OnViewStateChangedHandler;

            SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(GetData(), _activateOptionalBlock);
        }

        private void OnViewStateChangedHandler(bool isShown, GameObject view)
        {
            if (isShown)
            {
                return;
            }

            // Unsubscribing from the static event on the first hide means completion fires once
            // and the event no longer holds this action.
            HelperUIController.OnViewStateChanged -= OnViewStateChangedHandler;

            RaiseOnCompleteAction();
        }
    }
}

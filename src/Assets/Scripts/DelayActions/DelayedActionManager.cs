/*
 * A singleton that runs callbacks after a delay measured with SharedTime timestamps, optionally
 * repeating them. Queued actions are checked only every five seconds of frame time, so an action
 * fires on the first check after its delay has passed.
 */
using System;
using Boo.Lang;
using SharedLogic.SharedLogic.src.Core;
using UnityEngine;

public class DelayedActionManager : SingletonMonoBehaviour<DelayedActionManager>
{
    private List<DelayedAction> _actionsToDelay;
    private float _currentTimer;
    private float _repeatTime = 5f;

    private void Start()
    {
        // The list exists only after Start, so scheduling before then fails.
        _actionsToDelay = new List<DelayedAction>();
    }

    private void Update()
    {
        _currentTimer += Time.deltaTime;

        // Example: an action with delay 3 added just after a check fires at the next check, about
        // five seconds later.
        if (_currentTimer < _repeatTime)
        {
            return;
        }


        CheckDelayedAction();
        _currentTimer = 0;
    }

    public void SetDelayedAction(Action actionToDelay, int delayTime)
    {
        _actionsToDelay.Add
        (
            new DelayedAction
            {
                FutureAction = actionToDelay,
                StartTime = SharedTime.GetTimestamp(true),
                DelayTimer = delayTime
            }
        );
    }

    public void SetRepeatedActionByName(string actionName, Action actionToDelay, int repeatTime)
    {
        _actionsToDelay.Add
        (
            new DelayedAction
            {
                Name = actionName,
                FutureAction = actionToDelay,
                StartTime = SharedTime.GetTimestamp(true),
                DelayTimer = repeatTime,
                IsRepeating = true
            }
        );
    }

    private void CheckDelayedAction()
    {
        var actionsToRemove = new List<DelayedAction>();
        foreach (var item in _actionsToDelay)
        {
            // DelayTimer is multiplied by 1000 before it is compared with the timestamp.
            if (item.StartTime + item.DelayTimer * 1000 > SharedTime.GetTimestamp(true))
            {
                continue;
            }

            item.FutureAction();
            if (item.IsRepeating)
            {
                // Repeats count from when the action last ran, not from its planned time.
                item.StartTime = SharedTime.GetTimestamp(true);
            }
            else
            {
               actionsToRemove.Add(item);
            }
        }

        // Removal waits until after the loop so the list is not changed while it is being
        // enumerated; an exception from a callback skips the rest of the pass, including these
        // removals.
        foreach (var item in actionsToRemove)
        {
            _actionsToDelay.Remove(item);
        }
    }
}

using System;
using System.Collections.Generic;
using DevToDev;
using UnityEngine;

/// <summary>
/// Sends the event to DevToDev instead of Google Analytics. It uses the category as the event name,
/// plus optional key/value parameters set in the inspector.
/// </summary>
public class DevToDevAnalyticsEvent : SendAnalyticsEvent
{
    [SerializeField, Header("This script use only category value!")] 
    private List<Pair> _params;

    protected override void SendEvent()
    {
        // A one-time event uses the category for both constructor arguments and skips the
        // parameter list.
        if (OneTimeEvent)
        {
            var e = new DevToDevOneTimeEvent(category, category);
            var la = e.Send();

            return;
        }

        // With no pairs set, a plain custom event is sent. Otherwise each pair is added in list
        // order.
        if (_params.IsNullOrEmpty())
        {
            DevToDev.Analytics.CustomEvent(category);
        }
        else
        {
            var customParams = new CustomEventParams();
            foreach (var pair in _params)
            {
                customParams.AddParam(pair.Key, pair.Value);
            }

            DevToDev.Analytics.CustomEvent(category, customParams);
        }
    }

    [Serializable]
    class Pair
    {
        public string Key;
        public string Value;
    }
}

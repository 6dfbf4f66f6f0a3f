namespace Analytics
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Sends analytics events and timings to GoogleAnalyticsService. It also builds a text summary
    /// of each event and passes it to Log.
    /// </summary>
    public abstract class AbstractListener : IListener
    {
        public void TrackEvent(string category, string action, string label = "", int value = 1)
        {
            GoogleAnalyticsService.SendEvent(category, action, label, value);

            string message = string.Format("category:{0},action:{1}, label:{2}, value{3}", category, action, label, value);
            Log(message);
        }

        public void TrackTime(string category, string variable, TimeSpan time, string label)
        {
            // Convert.ToInt32 rounds to the nearest integer. It throws OverflowException if the
            // span goes past int.MaxValue milliseconds, which is about 24.8 days.
            int milliseconds = Convert.ToInt32(time.TotalMilliseconds);
            GoogleAnalyticsService.TrackTime(category, variable, milliseconds, label);
        }

        private void Log(string message)
        {
        }
    }
}

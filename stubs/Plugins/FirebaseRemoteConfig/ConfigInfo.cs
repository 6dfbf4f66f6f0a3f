// Stand-in for Firebase Remote Config: Firebase.RemoteConfig.ConfigInfo, how the last fetch went.
using System;

namespace Firebase.RemoteConfig
{
    public class ConfigInfo
    {
        internal ConfigInfo()
        {
            LastFetchStatus = LastFetchStatus.Pending;
        }

        public LastFetchStatus LastFetchStatus { get; private set; }

        public FetchFailureReason LastFetchFailureReason { get; private set; }

        /// <summary>
        /// Never set in this stub; in Firebase it gives when fetch throttling ends.
        /// </summary>
        public DateTime ThrottledEndTime { get; private set; }

        internal void SetFailed(FetchFailureReason reason)
        {
            LastFetchStatus = LastFetchStatus.Failure;
            LastFetchFailureReason = reason;
        }
    }
}

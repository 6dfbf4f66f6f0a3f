// Stand-in for Firebase Remote Config: Firebase.RemoteConfig.LastFetchStatus and FetchFailureReason.
namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Error,
        Throttled
    }
}

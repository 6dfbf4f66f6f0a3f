// Stand-in for GameAnalytics: the namespace GameAnalyticsSDK, which src/ only imports; this empty type gives it a member.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
    }
}

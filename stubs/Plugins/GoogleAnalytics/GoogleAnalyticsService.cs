// Stand-in for the Google Analytics plug-in: GoogleAnalyticsService. Nothing is sent.
public static class GoogleAnalyticsService
{
    public static void SendEvent(string category, string action, string label, int value = 0)
    {
    }

    public static void SendScreen(string screenName)
    {
    }

    public static void TrackTime(string category, string variable, int milliseconds, string label)
    {
    }
}

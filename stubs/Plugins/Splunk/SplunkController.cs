// Stand-in for the Splunk plug-in: GALMEZA.Plugins.Splunk.SplunkController. A session starts locally; nothing is sent.
namespace GALMEZA.Plugins.Splunk
{
    public static class SplunkController
    {
        public static bool IsSessionStarted { get; private set; }

        public static void Init()
        {
            IsSessionStarted = true;
        }
    }
}

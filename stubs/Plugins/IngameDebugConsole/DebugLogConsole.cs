// Stand-in for In-game Debug Console: the namespace IngameDebugConsole, which src/ only imports; this empty type gives it a member.
namespace IngameDebugConsole
{
    public static class DebugLogConsole
    {
    }
}

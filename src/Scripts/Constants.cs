public static class Constants
{
    // The free build; the paid build of the game is another application.
    public static readonly bool IsProVersion = false;
}

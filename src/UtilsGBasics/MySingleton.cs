/// <summary>
/// The older game's session flags: whether the game scene starts a new game, and whether it plays online.
/// </summary>
public static class MySingleton
{
    public static bool isNewGame;
    public static bool isMultiplayer;
}

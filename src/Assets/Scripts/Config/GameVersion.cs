public static class GameVersions
{
    /// <summary>
    /// Gets the actual game version.
    /// </summary>
    /// <value>The actual game version.</value>
    public static GameVersion ActualGameVersion
    {
        // This always returns Andriod, whatever the build platform.
        get
        {
            return GameVersion.Andriod;
        }
    }

}
public enum GameVersion
{
    /// <summary>
    /// The values are explicit, and None is the default of an unset field.
    /// </summary>
    None = 0,
    Andriod = 1,
    IOS = 2,
    WindowsPhone = 3,
    WindowsPC = 4
}

/// <summary>
/// Holds scene names as string constants so callers share one spelling for each.
/// </summary>
public class ScenePathConfig
{
    public const string TestScene = "TestScene";
    public const string WorldMapScene = "WorldMapScene";
    public const string SceneLoader = "SceneLoader";
}

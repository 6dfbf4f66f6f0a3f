/*
 * Holds scene name constants and CurrentScene, which the static constructor sets from the active
 * scene on first use of the class and then updates on every activeSceneChanged event.
 */
using UnityEngine.SceneManagement;

public class SceneNames
{
    public static string CurrentScene;
    public const string LoadingScene = "SceneLoader";
    public const string WorldMap = "globalMap_1";
    public const string UntitledScene = "Untitled";
    public const string HomeScene = "HomeLocation";
    public const string StartScene = "HomeLocation";
    public const string PrivacyPolicyScene = "PrivacyPolicy";

    static SceneNames()
    {
        CurrentScene = SceneManager.GetActiveScene().name;
        SceneManager.activeSceneChanged += (from, to) => { CurrentScene = to.name; };
    }
}

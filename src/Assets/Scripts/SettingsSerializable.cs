/// <summary>
/// The older game's settings as they are saved.
/// </summary>
[System.Serializable]
public class SettingsSerializable
{
    public bool Sound = true;
}

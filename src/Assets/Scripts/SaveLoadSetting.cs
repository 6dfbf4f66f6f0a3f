using GALMEZA.Patterns.Base;
using UnityEngine;

/// <summary>
/// The older game's settings file in persistentDataPath; the defaults until it is saved.
/// </summary>
public static class SaveLoadSetting
{
    private const string FILE_NAME = "/settings.xml";

    public static SettingsSerializable GetSettings()
    {
        return XmlSerial.ReadXml<SettingsSerializable>(Application.persistentDataPath + FILE_NAME) ?? new SettingsSerializable();
    }
}

/// <summary>
/// Handler type taking a language code, a key and a scene name.
/// </summary>
public delegate void OnFailedGetKeyDelegate(string languageCode, string key, string sceneName);

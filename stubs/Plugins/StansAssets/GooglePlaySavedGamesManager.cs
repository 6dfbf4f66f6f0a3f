// Stand-in for Stan's Assets (Android Native): GooglePlaySavedGamesManager. Never connected: every save or load reports failure.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    private const string NotConnectedMessage = "Not connected to Google Play";

    private readonly List<GP_SnapshotMeta> _availableGameSaves = new List<GP_SnapshotMeta>();

    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult = result => { };

    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = result => { };

    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded = result => { };

    public List<GP_SnapshotMeta> AvailableGameSaves
    {
        get { return _availableGameSaves; }
    }

    /// <summary>
    /// Shows nothing and raises no event, so a caller waiting for a pick from this UI never gets an
    /// answer.
    /// </summary>
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
    }

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
    {
        ActionGameSaveResult(new GP_SpanshotLoadResult(false, NotConnectedMessage, null));
    }

    public void LoadAvailableSavedGames()
    {
        ActionAvailableGameSavesLoaded(new GooglePlayResult(false, NotConnectedMessage));
    }

    public void LoadSpanshotByName(string name)
    {
        ActionGameSaveLoaded(new GP_SpanshotLoadResult(false, NotConnectedMessage, null));
    }
}

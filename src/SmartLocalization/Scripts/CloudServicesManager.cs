/*
 * Keeps a Google Play connection for saved games. Start subscribes to connection results and
 * connects. SaveData and LoadData, when called while disconnected, start a reconnect and queue
 * themselves as closures in _cachedActions. On a successful connection the queue replays in order
 * and is then cleared. After a failed connection the queue stays as it is until a later success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CloudServicesManager : SingletonMonoBehaviour<CloudServicesManager>
{
    int i = 0;

    List<Action>_cachedActions = new List<Action>();
   
    void Start()
    {
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayConnection.Instance.Connect();
    }

    void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
        if (result.IsSuccess) {
            Debug.Log("GooglePlayConnection is Connected!");

            // Each queued closure calls SaveData or LoadData again with its captured arguments,
            // now while connected.
            foreach (Action action in _cachedActions)
                action();

            _cachedActions.Clear();

        } else {
            Debug.Log("Connection failed with code: " + result.code.ToString());
        }
    }

    public void ShowSavedGamesUI()
    {

        // The saved-games UI lists at most five snapshots.
        int maxSnapshots =  5;
        GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See My Saves", maxSnapshots, true, true);
    }

    public void SaveData(string saveKey, byte[] data)
    {
         if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {
            Debug.Log ("GooglePlayConnection.State is" + GooglePlayConnection.State);
            Debug.Log ("Trying to reconnect...");
            GooglePlayConnection.Instance.Connect();

            // The closure captures saveKey and data, so the same bytes are saved once the
            // connection is up.
            _cachedActions.Add(()=> {
                SaveData(saveKey, data);
            });
                   
            return;
        }

        SA_StatusBar.text = "New  Game Save Requested, Creating new save..";
        Debug.Log("New  Game Save Requested, Creating new save..");
        // The snapshot description records the local save time, and a blank 1×1 texture serves as
        // the cover image.
        string desc = "Modified data at: " + System.DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
        Texture2D icon = new Texture2D(1, 1);

        // ActionGameSaveResult removes itself when the result arrives.
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;

        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(saveKey, desc, icon, data, 0);
    }
    
    void LoadAvalibleData() {
        
        // Unlike SaveData and LoadData, nothing is queued here, so the request has to be made
        // again after connecting.
        if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {
            Debug.Log ("GooglePlayConnection.State is" + GooglePlayConnection.State);
            Debug.Log ("Trying to reconnect...");
            GooglePlayConnection.Instance.Connect();
            
            return;
        }

        Debug.Log("LoadAvailableSavedGames... ");

        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
        GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
    }

    public void LoadData(string name, Action<GP_SpanshotLoadResult> callback){
        
        if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) 
        {
            Debug.Log ("GooglePlayConnection.State is" + GooglePlayConnection.State);
            Debug.Log ("Trying to reconnect...");
            GooglePlayConnection.Instance.Connect();

            _cachedActions.Add(()=> {
                LoadData(name, callback);
            });

            return;
        }

        Debug.Log("Load Saved Games... ");
        // The handler is declared before it is assigned so that the lambda can refer to itself and
        // unsubscribe. Each LoadData therefore gets exactly one result, which goes to its own
        // callback.
        Action<GP_SpanshotLoadResult> handler = null;
        handler = (result) => {
            GooglePlaySavedGamesManager.ActionGameSaveLoaded -= handler;
            callback(result);
        };
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += handler;
        GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(name);
    }

    void ActionGameSaveLoaded(GP_SpanshotLoadResult result){
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
        Debug.Log ("ActionGameSaveResult: " + result.Message);
        if(result.isSuccess) 
        {
            SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title;
        } 
        else 
        {
            SA_StatusBar.text = "Games Save Failed";
        }
        
        AndroidMessage.Create("Game Save Result", SA_StatusBar.text);
    }

    void ActionGameSaveResult(GP_SpanshotLoadResult result) {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
     
        Debug.Log ("ActionGameSaveResult: " + result.Message);
        if(result.isSuccess) {
            SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title;
        } else {
            SA_StatusBar.text = "Games Save Failed";
        }
    }
    void ActionAvailableGameSavesLoaded(GooglePlayResult res){
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
        Debug.Log (res.IsSucceeded);
        if(res.IsSucceeded)
        {
            // On success, the metadata of each available snapshot is only written to the log.
            foreach(GP_SnapshotMeta meta in GooglePlaySavedGamesManager.Instance.AvailableGameSaves)
            {
                Debug.Log ("Meta.Title: " + meta.Title);
                Debug.Log ("Meta.Description: " + meta.Description);
                Debug.Log ("Meta.CoverImageUrl): " + meta.CoverImageUrl);
                Debug.Log ("Meta.LastModifiedTimestamp: " + meta.LastModifiedTimestamp);

            }
        }
        else 
        {
            AndroidMessage.Create("Fail", "Available Game Saves Load failed");
        }

        
    }
}

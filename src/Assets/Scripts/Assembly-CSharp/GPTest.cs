/*
 * Google Play diagnostics: on start it requests the device's Google accounts and connects, logging
 * success or the failure code. The connection flag and state are drawn as a label on every OnGUI
 * call and logged every frame. When the accounts arrive, they are listed in an Android dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class GPTest : MonoBehaviour
{
    private void Start()
    {
        RetrieveAccounts();
        // The handler is attached before Connect, so a result raised during that call is still
        // received.
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
    }

    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            Debug.Log("Connected!");
        }
        else
        {
            Debug.Log("Cnnection failed with code: " + result.code.ToString());
        }
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(0f, 0f, 150f, 100f), "Is services connected:" + SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected.ToString() + " connection state:" + GooglePlayConnection.State.ToString());
    }

    private void Update()
    {
        Debug.Log("Is services connected:" + SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected.ToString() + " connection state:" + GooglePlayConnection.State.ToString());
    }

    private void RetrieveAccounts()
    {
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvaliableDeviceAccountsLoaded;
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.RetrieveDeviceGoogleAccounts();
    }

    private void ActionAvaliableDeviceAccountsLoaded(List<string> accounts)
    {
        string message = "Device contains following google accounts:\n";
        // Builds the message from the manager's deviceGoogleAccountList rather than from the
        // accounts argument, one account per line.
        foreach (string account in SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.deviceGoogleAccountList)
        {
            message = message + account + "\n";
        }
        AndroidMessage.Create("Accounts Loaded", message);
    }
}

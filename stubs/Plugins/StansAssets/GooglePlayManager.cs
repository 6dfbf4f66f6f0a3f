// Stand-in for Stan's Assets (Android Native): GooglePlayManager. No player is signed in and the device has no Google account.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    private readonly List<string> _deviceGoogleAccountList = new List<string>();

    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded = accounts => { };

    public string currentAccount
    {
        get { return null; }
    }

    public GooglePlayerTemplate player
    {
        get { return null; }
    }

    public List<string> deviceGoogleAccountList
    {
        get { return _deviceGoogleAccountList; }
    }

    public void RetrieveDeviceGoogleAccounts()
    {
        ActionAvailableDeviceAccountsLoaded(_deviceGoogleAccountList);
    }
}

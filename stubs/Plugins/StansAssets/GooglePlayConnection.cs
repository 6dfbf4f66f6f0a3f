// Stand-in for Stan's Assets (Android Native): GooglePlayConnection. There are no Google Play services here: never connected, a connect attempt fails.
using System;
using SA.Common.Pattern;

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = result => { };

    public static GPConnectionState State
    {
        get { return GPConnectionState.STATE_DISCONNECTED; }
    }

    public bool IsConnected
    {
        get { return State == GPConnectionState.STATE_CONNECTED; }
    }

    public void Connect()
    {
        ActionConnectionResultReceived(new GooglePlayConnectionResult(GP_ConnectionResultCode.SERVICE_MISSING));
    }
}

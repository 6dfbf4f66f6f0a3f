// Stand-in for Stan's Assets (Android Native): GooglePlayConnection. There are no Google Play services here: never connected, a connect attempt fails; only a test's own call connects it.
using System;
using SA.Common.Pattern;

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = result => { };

    private static GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;

    public static GPConnectionState State
    {
        get { return _state; }
    }

    // A test's own call: the player signed in (or out).
    internal static void SetConnectedByTest(bool connected)
    {
        _state = connected ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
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

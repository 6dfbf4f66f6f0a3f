// Stand-in for Stan's Assets (Android Native): GPConnectionState, the state of the Google Play connection.
public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

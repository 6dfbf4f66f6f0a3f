public static class SocialManager
{
    private static readonly ISocial _social = new GooglePlaySocial();

    public static ISocial ISocial
    {
        get { return _social; }
    }

    // The player's Google Play account, once the connection to Google Play is made.
    private sealed class GooglePlaySocial : ISocial
    {
        public bool IsAuthenticated()
        {
            return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
        }

        public string GetId()
        {
            return IsAuthenticated() ? GooglePlayManager.Instance.currentAccount : string.Empty;
        }
    }
}

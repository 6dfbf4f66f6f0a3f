public static class SocialManager
{
    private static ISocial _social = new SignedOutSocial();

    public static ISocial ISocial
    {
        get { return _social; }
    }

    private sealed class SignedOutSocial : ISocial
    {
        public bool IsAuthenticated()
        {
            return false;
        }

        public string GetId()
        {
            return string.Empty;
        }
    }
}

// Stand-in for Stan's Assets (Android Native): GooglePurchaseTemplate, a Google Play purchase: only a test's own call makes one.
public class GooglePurchaseTemplate
{
    internal GooglePurchaseTemplate(string token)
    {
        Token = token;
    }

    public string Token { get; private set; }
}

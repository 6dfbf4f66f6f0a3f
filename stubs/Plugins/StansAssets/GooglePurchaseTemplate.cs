// Stand-in for Stan's Assets (Android Native): GooglePurchaseTemplate, a Google Play purchase (none is made here).
public class GooglePurchaseTemplate
{
    internal GooglePurchaseTemplate()
    {
    }

    public string Token { get; private set; }
}

// Stand-in for Stan's Assets: SA_StatusBar, a status line; only its text is kept.
public static class SA_StatusBar
{
    public static string text { get; set; }
}

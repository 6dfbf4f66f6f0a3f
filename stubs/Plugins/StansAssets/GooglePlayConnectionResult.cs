// Stand-in for Stan's Assets (Android Native): GooglePlayConnectionResult, the outcome of a connect attempt.
public class GooglePlayConnectionResult
{
    internal GooglePlayConnectionResult(GP_ConnectionResultCode code)
    {
        this.code = code;
    }

    public GP_ConnectionResultCode code { get; private set; }

    public bool IsSuccess
    {
        get { return false; }
    }
}

// Stand-in for Stan's Assets (Android Native): GooglePlayResult, the outcome of a Google Play request.
public class GooglePlayResult
{
    internal GooglePlayResult(bool isSuccess, string message)
    {
        this.isSuccess = isSuccess;
        Message = message;
    }

    public bool isSuccess { get; private set; }

    public string Message { get; private set; }

    public bool IsSucceeded
    {
        get { return isSuccess; }
    }

    public bool IsFailed
    {
        get { return !isSuccess; }
    }
}

// Stand-in for Stan's Assets (Android Native): GP_SpanshotLoadResult, the outcome of saving or loading a snapshot.
public class GP_SpanshotLoadResult : GooglePlayResult
{
    internal GP_SpanshotLoadResult(bool isSuccess, string message, GP_Snapshot snapshot)
        : base(isSuccess, message)
    {
        Snapshot = snapshot;
    }

    public GP_Snapshot Snapshot { get; private set; }
}

// Stand-in for Stan's Assets (Android Native): GP_SnapshotMeta, what describes a saved game.
public class GP_SnapshotMeta
{
    internal GP_SnapshotMeta()
    {
    }

    public string Title { get; private set; }

    public string Description { get; private set; }

    public string CoverImageUrl { get; private set; }

    public long LastModifiedTimestamp { get; private set; }
}

// Stand-in for Stan's Assets (Android Native): GP_Snapshot, a saved game with its data.
public class GP_Snapshot
{
    internal GP_Snapshot(GP_SnapshotMeta meta, byte[] bytes)
    {
        this.meta = meta;
        this.bytes = bytes;
    }

    public GP_SnapshotMeta meta { get; private set; }

    public byte[] bytes { get; private set; }
}

/*
 * A server response for MessagePack under keys 0 to 5: time, token, version, the command it
 * answers, its status and raw data.
 */
using MessagePack;

namespace Networking
{
    [MessagePackObject]
    public struct CmdResponse
    {
        [Key(0)] public long Time;
        [Key(1)] public string Token;
        [Key(2)] public short Version;
        [Key(3)] public CommandsCodes Command;
        [Key(4)] public ResponseStatus Status;
        [Key(5)] public byte[] Data;
    }
}

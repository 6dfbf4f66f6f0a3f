/*
 * The envelope for a client command: a MessagePack struct carrying send time in SharedTime ticks,
 * token, version, command code and an opaque byte payload, all filled in by Init.
 */
using MessagePack;
using SharedLogic.SharedLogic.src.Core;

namespace Networking
{
    [MessagePackObject]
    public struct CmdRequest
    {
        [Key(0)] public long Time;
        [Key(1)] public string Token;
        [Key(2)] public short Version;
        [Key(3)] public CommandsCodes Command;
        [Key(4)] public byte[] Data;

        private static byte[] _emptyArr = new byte[0];

        public void Init(CommandsCodes command, string token, short version, byte[] data = null)
        {
            Time = SharedTime.GetTicks();
            Token = token;
            Version = version;
            Command = command;
            // A null payload becomes a shared zero-length array, so Data is never null after Init.
            Data = data ?? _emptyArr;
        }
    }
}

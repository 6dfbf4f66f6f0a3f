/*
 * Identifies a command by player, command id and number for MessagePack under keys 0 to 3, with
 * its parameters kept as raw bytes.
 */
using MessagePack;

namespace SharedLogic.Core
{
    [MessagePackObject]
    public struct CommandData
    {
        [Key(0)]
        public long PlayerId;
        [Key(1)]
        public ushort CommandId;
        [Key(2)]
        public long CommandNumber;
        [Key(3)]
        public byte[] Params;
    }
}

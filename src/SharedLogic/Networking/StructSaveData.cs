/*
 * Pairs the bytes of a serialized save with an integer hash in a MessagePack struct; the
 * constructor stores both as given.
 */
using System.Security.Cryptography;
using MessagePack;

namespace Networking
{
    [MessagePackObject]
    public struct StructSaveData
    {
        public StructSaveData(byte [] dataByteArray, int dataHash)
        {
            DataByteArray = dataByteArray;
            DataHash = dataHash;
        }

        [Key(0)] public byte[] DataByteArray { get; set; }

        [Key(1)] public int DataHash { get; set; }
    }
}

/*
 * Holds a float in a nine-slot CryptoData as its four IEEE 754 bytes, least significant first. The
 * setter reads the float's bits as a uint through an unsafe pointer, splits them into bytes,
 * stores them and zeroes the buffer. The getter rebuilds the uint in the same order and
 * reinterprets it, so the value round-trips bit for bit.
 */
using System.Numerics;
using MessagePack;

namespace SharedLogic
{
    [MessagePackObject]
    public class SafeFloat
    {
        [Key(0)] public CryptoData Crypto = new CryptoData(9, 4);
        private byte[] _array = new byte[4];

        [IgnoreMember]
        public float Value
        {
            get
            {
                Crypto.Get(ref _array);
                return ToSingle(_array);
            }
            set
            {
                unsafe
                {
                    uint raw = *(uint*) (&value);
                    _array[0] = (byte) (raw & 0xFF);
                    _array[1] = (byte) ((raw >> 8) & 0xFF);
                    _array[2] = (byte) ((raw >> 16) & 0xFF);
                    _array[3] = (byte) (raw >> 24);
                }
                Crypto.Set(ref _array);
                _array[0] = 0;
                _array[1] = 0;
                _array[2] = 0;
                _array[3] = 0;
            }
        }

        /// <summary>
        /// For example, bytes 00 00 80 3F give 0x3F800000, which ToSingle reads as 1.0f.
        /// </summary>
        private static uint ToUInt32(byte[] value)
        {
            return ((uint) value[0] << 0)
                   | ((uint) value[1] << 8)
                   | ((uint) value[2] << 16)
                   | ((uint) value[3] << 24);
        }

        private static float ToSingle(byte[] value)
        {
            var val = ToUInt32(value);
            unsafe
            {
                return *(float*) (&val);
            }
        }
    }
}

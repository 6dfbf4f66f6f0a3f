/*
 * Holds a long in a twelve-slot CryptoData as eight big-endian bytes, and zeroes the plain buffer
 * after each store.
 */
using MessagePack;
using SharedLogic;

namespace SharedLogic
{
    [MessagePackObject]
    public class SafeLong
    {
        [Key(0)] public CryptoData Crypto = new CryptoData(12, 8);
        private byte[] _array = new byte[8];

        [IgnoreMember]
        public long Value
        {
            get
            {
                Crypto.Get(ref _array);
                return BytesToLong(_array);
            }
            set
            {
                SetBytes(value);

                Crypto.Set(ref _array);
                _array[0] = 0;
                _array[1] = 0;
                _array[2] = 0;
                _array[3] = 0;
                _array[4] = 0;
                _array[5] = 0;
                _array[6] = 0;
                _array[7] = 0;
            }
        }

        /// <summary>
        /// Fills from index 7 down, taking the low byte and shifting right. Only eight bytes are
        /// kept, so -1 becomes all FF even though the shift carries the sign.
        /// </summary>
        private void SetBytes(long l)
        {
            for (var i = 7; i >= 0; i--)
            {
                _array[i] = (byte) (l & 0xFF);
                l = l >> 8;
            }
        }

        /// <summary>
        /// Shifts left and ORs in each byte from index 0. For example, 258 is stored with 01 and 02
        /// at indexes 6 and 7 and reads back as 1 × 256 + 2 = 258.
        /// </summary>
        private long BytesToLong(byte[] b)
        {
            long l = 0;
            for (var i = 0; i < 8; i++)
            {
                l <<= 8;
                l |= b[i] & 0xFF;
            }

            return l;
        }
    }
}

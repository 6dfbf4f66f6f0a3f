/*
 * Holds an int in a nine-slot CryptoData as four bytes, most significant first, so 0x01020304 is
 * stored as 01 02 03 04.
 */
using MessagePack;
using SharedLogic;

namespace SharedLogic
{
    [MessagePackObject]
    public class SafeInt
    {
        [Key(0)] public CryptoData Crypto = new CryptoData(9, 4);
        private byte[] _array = new byte[4];

        [IgnoreMember]
        public int Value
        {
            get
            {
                Crypto.Get(ref _array);
                int res = _array[3];
                res |= _array[2] << 8;
                res |= _array[1] << 16;
                // Shifting _array[0] left by 24 fills the sign bit, so negative values come back
                // intact; for example, -1 is stored as FF FF FF FF.
                res |= _array[0] << 24;
                return res;
            }
            set
            {
                _array[0] = (byte) (value >> 24);
                _array[1] = (byte) (value >> 16);
                _array[2] = (byte) (value >> 8);
                _array[3] = (byte)  value;
                Crypto.Set(ref _array);
                _array[0] = 0;
                _array[1] = 0;
                _array[2] = 0;
                _array[3] = 0;
            }
        }
    }
}

/*
 * Holds one byte in a three-slot CryptoData. The getter reads it back through the hash check, and
 * the setter stores it and then zeroes the plain copy in _array.
 */
using MessagePack;
using SharedLogic;
using SharedLogic.Extensions;

namespace SharedLogic
{
    [MessagePackObject]
    public class SafeByte
    {
        [Key(0)] public CryptoData Crypto = new CryptoData(3, 1);
        private byte[] _array = new byte[1];

        [IgnoreMember]
        public byte Value
        {
            get
            {
                Crypto.Get(ref _array);
                return _array[0];
            }
            set
            {
                _array[0] = value;

                Crypto.Set(ref _array);
                _array[0] = 0;
            }
        }
    }
}

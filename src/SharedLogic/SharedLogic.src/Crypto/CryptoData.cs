/*
 * Hides a short byte array by scattering its bytes at random positions inside a larger Data
 * buffer. Order records the position of each byte, and the bitmap _map marks the slots in use.
 * Hash over Data is recomputed after each write and checked before each read; a mismatch invokes
 * OnCheatDetect and throws. _map is not serialized and OnAfterDeserialize rebuilds it empty.
 */
using System;
using MessagePack;
using SharedLogic.Extensions;

namespace SharedLogic
{
    [MessagePackObject]
    public class CryptoData : IMessagePackSerializationCallbackReceiver
    {
        [Key(0)] public byte[] Data;
        private byte[] _map;
        [Key(1)] public byte[] Order;
        [Key(2)] public int Hash; 
        
        private readonly Random _r = new Random();

        public CryptoData()
        {
        }

        /// <summary>
        /// The map holds one bit per Data slot, rounded up to whole bytes, so size 9 gives 2 bytes.
        /// Order holds one Data index for each stored byte.
        /// </summary>
        public CryptoData(byte size, byte targetLength)
        {
            if (size < targetLength) throw new ArgumentException("size must be great or equal targetLength");

            Data = new byte[size];

            var n = size / 8;
            if (size % 8 > 0) n++;
            _map = new byte[n];

            Order = new byte[targetLength];

            Hash = Data.ComputeHash();
        }

        /// <summary>
        /// A static hook, a no-op by default, that CheckHash invokes before throwing.
        /// </summary>
        public static Action OnCheatDetect = () => { };

        public void MakeFuck()
        {
            // Writes 255 into Data[0] without updating Hash.
            Data[0] = 255;
        }
        
        /// <summary>
        /// For each stored byte, draws random slots until one has a clear bit, marks it, copies the
        /// byte there and records the slot in Order. For example, r = 11 gives map byte 1 and mask
        /// 0x08. The array must be at least Order.Length long. Slots that were not picked keep
        /// their old contents.
        /// </summary>
        public void Create(ref byte[] array, bool check = true)
        {
            if (check) CheckHash();

            // Sizes come in as bytes, so Order and Data never exceed 255 entries and byte indexes
            // in Order fit.
            var arrLength = (byte) Order.Length;
            for (short i = 0; i < arrLength; i++)
            {
                var find = false;
                while (!find)
                {
                    var r = _r.Next(0, Data.Length);
                    var byteNum = r / 8;
                    var bitNum = r % 8;
                    byte mask = GetMask(bitNum);
                    if (!GetBit(_map[byteNum], mask))
                    {
                        Order[i] = (byte) r;
                        WriteBit(ref _map[byteNum], mask);
                        Data[r] = array[i];
                        find = true;
                    }
                }
            }
            Hash = Data.ComputeHash();
        }

        public void Get(ref byte[] array)
        {
            CheckHash();
            // Reads each byte back from the slot Order names; the array must not be longer than
            // Order.
            for (var i = 0; i < array.Length; i++)
            {
                array[i] = Data[Order[i]];
            }
        }

        public void Set(ref byte[] array)
        {
            // Frees the previous slots first. Without this, repeated sets would use up the free
            // slots, and with 9 slots and 4 bytes the third set would loop forever.
            Clear();
            Create(ref array);
        }

        private void Clear()
        {
            for (short i = 0; i < Order.Length; i++)
            {
                var p = Order[i];
                var byteNum = p / 8;
                var bitNum = p % 8;
                byte mask = GetMask(bitNum);
                ClearBit(ref _map[byteNum], mask);
            }
        }

        private byte GetMask(int bitInByteIndex)
        {
            return (byte) (1 << bitInByteIndex);
        }

        private bool GetBit(byte b, byte mask)
        {
            return (b & mask) != 0;
        }

        private void WriteBit(ref byte b, byte mask)
        {
            b = (byte) (b | mask);
        }

        private void ClearBit(ref byte b, byte mask)
        {
            b = (byte) (b & ~mask);
        }
        
        private void CheckHash()
        {
            if (Hash != Data.ComputeHash()) 
            {
                OnCheatDetect.Invoke();
                throw new Exception("try to cheating");
            }
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // _map is not serialized, so it is rebuilt from Data's length with all bits clear.
            var size = Data.Length;
            var n = size / 8;
            if (Data.Length % 8 > 0) n++;
            _map = new byte[n];
        }
    }
}

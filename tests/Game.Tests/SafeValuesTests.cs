/*
 * Checks the tamper-guarded number wrappers: SafeInt, SafeLong and SafeFloat each keep their value
 * through a MessagePack round trip, and a changed stored byte makes a read throw and raise
 * CryptoData.OnCheatDetect exactly once.
 */
using System;
using MessagePack;
using SharedLogic;
using Xunit;

namespace Game.Tests
{
    public class SafeValuesTests
    {
        [Fact]
        public void SafeValuesKeepTheirNumbersThroughASave()
        {
            var safeInt = new SafeInt { Value = -123456789 };
            var safeLong = new SafeLong { Value = 9876543210123L };
            var safeFloat = new SafeFloat { Value = 3.25f };

            Assert.Equal(-123456789, MessagePackSerializer.Deserialize<SafeInt>(MessagePackSerializer.Serialize(safeInt)).Value);
            Assert.Equal(9876543210123L, MessagePackSerializer.Deserialize<SafeLong>(MessagePackSerializer.Serialize(safeLong)).Value);
            Assert.Equal(3.25f, MessagePackSerializer.Deserialize<SafeFloat>(MessagePackSerializer.Serialize(safeFloat)).Value);
        }

        [Fact]
        public void TamperedDataIsDetected()
        {
            var detected = 0;
            // OnCheatDetect is static, so the test swaps in a counter and puts the earlier handler
            // back in finally, even when an assert fails.
            Action previous = CryptoData.OnCheatDetect;
            CryptoData.OnCheatDetect = () => detected++;
            try
            {
                var safeInt = new SafeInt { Value = 7 };
                // Flips the low bit of the stored byte that Order[3] points to.
                safeInt.Crypto.Data[safeInt.Crypto.Order[3]] ^= 0x01;

                Assert.Throws<Exception>(() => safeInt.Value);
                Assert.Equal(1, detected);
            }
            finally
            {
                CryptoData.OnCheatDetect = previous;
            }
        }
    }
}

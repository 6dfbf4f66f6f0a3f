using SharedLogic.Extensions;
using Xunit;

namespace Game.Tests
{
    public class HashHelperTests
    {
        [Fact]
        public void HashesAreStableAndTellInputsApart()
        {
            Assert.Equal("PlayerInventoryModule".ComputeHash(), "PlayerInventoryModule".ComputeHash());
            Assert.NotEqual("PlayerInventoryModule".ComputeHash(), "EquipmentModule".ComputeHash());
            Assert.Equal(typeof(HashHelperTests).ToString().ComputeHash(), typeof(HashHelperTests).ComputeHash());

            var bytes = new byte[] { 1, 2, 3, 4 };
            Assert.Equal(bytes.ComputeHash(), bytes.ComputeHash(0, bytes.Length));
            Assert.NotEqual(bytes.ComputeHash(), new byte[] { 1, 2, 3, 5 }.ComputeHash());
        }
    }
}

using ConcreteSharedLogic.Modules;
using SharedLogic.Extensions;
using Xunit;

namespace Game.Tests
{
    public class HashHelperTests
    {
        // Saves keep each module's state under the hash of its type's full name: a changed hash would orphan every save.
        [Fact]
        public void AModulesSaveKeyKeepsItsKnownHash()
        {
            Assert.Equal(-42445159, typeof(EnergyModule).ComputeHash());
            // The hash of a type equals the hash of its full name string, so a save key depends
            // only on that name.
            Assert.Equal(-42445159, "ConcreteSharedLogic.Modules.EnergyModule".ComputeHash());

            var bytes = new byte[] { 1, 2, 3, 4 };
            // Hashing the whole array must equal hashing the range from 0 to its length.
            Assert.Equal(bytes.ComputeHash(), bytes.ComputeHash(0, bytes.Length));
            Assert.NotEqual(bytes.ComputeHash(), new byte[] { 1, 2, 3, 5 }.ComputeHash());
        }
    }
}

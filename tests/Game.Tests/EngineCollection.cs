/*
 * Test classes in the Engine collection run one at a time, never in parallel.
 */
using Xunit;

namespace Game.Tests
{
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}

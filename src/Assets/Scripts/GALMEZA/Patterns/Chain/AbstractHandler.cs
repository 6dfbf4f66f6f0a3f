using System;

namespace GALMEZA.Patterns.Chain
{
    // The base of a handler in a chain of generation steps, typed by the concrete handler.
    // Its callers (HeightsGenerator) only derive from it and call none of its members;
    // the chain's units are IslandGeneration.ChainUnit, held by IslandGeneration.ChainManager.
    [Serializable]
    public abstract class AbstractHandler<T> where T : AbstractHandler<T>
    {
    }
}

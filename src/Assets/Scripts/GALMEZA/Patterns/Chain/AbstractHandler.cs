using System;

namespace GALMEZA.Patterns.Chain
{
    // The base of a handler in a chain of generation steps, typed by the concrete handler.
    [Serializable]
    public abstract class AbstractHandler<T> where T : AbstractHandler<T>
    {
    }
}

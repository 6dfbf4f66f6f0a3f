using System;

namespace Core
{
    /// <summary>
    /// A product of the store: its id, its price as the store shows it, and a change of either.
    /// </summary>
    public interface IProductModel
    {
        string ID { get; }

        string Value { get; }

        event Action OnUpdate;
    }
}

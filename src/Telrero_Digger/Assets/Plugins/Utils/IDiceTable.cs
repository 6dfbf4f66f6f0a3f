using System.Collections.Generic;

namespace GALMEZA
{
    public interface IDiceTable<T>
        where T : IDiceUnit
    {
        IEnumerable<T> Units { get; }

        T Dice();

        void AddUnit(T unit);

        void RemoveUnit(T unit);
    }
}

/*
 * Picks a random unit with probability proportional to its weight. Dice draws a value in [0, total
 * weight) and walks Units, adding up weights until the running sum passes the draw. Units are kept
 * in a private list that AddUnit and RemoveUnit change.
 */
using System.Collections.Generic;
using GALMEZA;

namespace GALMEZA
{
    public abstract class AbstractDiceTable<T> : IDiceTable<T>
        where T : IDiceUnit
    {
        protected AbstractDiceTable()
        {
        } 

        private List<T> _units = new List<T>();

        public IEnumerable<T> Units
        {
            get { return _units; }
        }

        private static System.Random _random = new System.Random();

        /// <summary>
        /// Returns the first unit whose running weight total is greater than the draw. For example,
        /// with weights 1 and 3 the total is 4, and a draw of 2.5 skips the first unit (sum 1) and
        /// picks the second (sum 4). With no units the result stays default(T).
        /// </summary>
        public T Dice()
        {
            T result;
            result = default(T);

            var random = GetRandomValue(GetTotalWeight());
            float sum = 0;
            foreach (var unit in Units)
            {
                sum += unit.Weight;
                if (random < sum)
                {
                    result = unit;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Subclasses can override this to supply the draw instead of the shared static Random.
        /// </summary>
        protected virtual float GetRandomValue(float totalWeight)
        {
            return _random.NextFloat(0.0f, totalWeight);
        }

        private float GetTotalWeight()
        {
            float totalWeight = 0;
            foreach (var unit in Units)
            {
                totalWeight += unit.Weight;
            }

            return totalWeight;
        }

        public void AddUnit(T unit)
        {
            // A unit already in the list, by Equals, is not added again, so it cannot gain extra
            // weight by being added twice.
            if (!_units.Contains(unit))
                _units.Add(unit);
        }

        public void RemoveUnit(T unit)
        {
            _units.Remove(unit);
        }
    }
}

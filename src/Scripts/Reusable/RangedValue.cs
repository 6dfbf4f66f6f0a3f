using UnityEngine;
using System;

namespace GALMEZA.Reusable
{
    /// <summary>
    /// Field attribute carrying a float range for a property drawer to read. The constructor takes
    /// the bounds as given and does not check their order.
    /// </summary>
    [System.Serializable]
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxRange : PropertyAttribute
    {
        public float MinValue;
        public float MaxValue;

        public MinMaxRange(float min, float max)
        {
            MaxValue = max;
            MinValue = min;
        }

        public float GetRandomValue()
        {
            // With float arguments Unity's Random.Range can return either bound.
            return UnityEngine.Random.Range(MinValue, MaxValue);
        }

        public override string ToString()
        {
            return string.Format("MinMaxRange: [MinValue = {0}; MaxValue = {1}]", MinValue, MaxValue);
        }
    }

    [Serializable]
    public class RangedFloat
    {
        public float MinValue;
        /// <summary>
        /// A default-constructed range has no upper bound, so the clamp in RangedFloatValue never
        /// lowers a value.
        /// </summary>
        public float MaxValue = Mathf.Infinity;

        public RangedFloat() { }
        public RangedFloat(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        /// <summary>
        /// The context menu entry lets the draw be run from the inspector. Each draw is logged.
        /// </summary>
        [ContextMenu("Get Random Value")]
        public float GetRandomValue()
        {
            var curValue = UnityEngine.Random.Range(MinValue, MaxValue);
            Debug.Log(curValue);
            return curValue;
        }
    }

    /// <summary>
    /// Диапазонный класс Float с указанием текущего значения
    /// </summary>
    [Serializable]
    public class RangedFloatValue : RangedFloat
    {
        /// <summary>
        /// Внутрнняя переменная для текущего значения
        /// </summary>
        [SerializeField]
        private float _currentValue;

        /// <summary>
        /// Событие. Изменение значения
        /// </summary>
        public event Action<float> OnValueChange = delegate { };
        /// <summary>
        /// Событие. Становится максимальным
        /// </summary>
        public event Action OnBecomeMax = delegate { };
        /// <summary>
        /// Событие. Становится минимальным
        /// </summary>
        public event Action OnBecomeMin = delegate { };

        #region Constructors
        /// <summary>
        /// Конструктор диапазона типа Float с указанием текущего
        /// </summary>
        public RangedFloatValue() : base() { }

        /// <summary>
        /// Конструктор диапазона типа Float с указанием текущего
        /// </summary>
        public RangedFloatValue(float minValue, float maxValue, float currentValue)
            : base(minValue, maxValue)
        {
            // Goes through the CurrentValue setter, so the value is clamped to the range that base
            // has just set.
            CurrentValue = currentValue;
        }
        #endregion

        /// <summary>
        /// Текущее значение сущности
        /// </summary>
        public float CurrentValue
        {
            get { return _currentValue; }
            // The value is clamped before it is compared, so OnValueChange fires only on a real
            // change, with the clamped value. The min and max events fire on every assignment that
            // lands on a bound, even an unchanged one. When MinValue equals MaxValue only
            // OnBecomeMin fires.
            set
            {
                // Если текущее значение приводит за границы диапазона, то ставим на границу диапазона
                var res = Mathf.Clamp(value, MinValue, MaxValue);

                // Если значение изменилось, то вызываем событие изменения
                if (_currentValue != res)
                {
                    _currentValue = res;
                    OnValueChange(_currentValue);
                }

                // Если текущее значение равно минимальному
                if (_currentValue == MinValue)
                {
                    // То вызываем событие, случившееся когда текущее значение стало минимальным
                    OnBecomeMin();
                }
                else if (_currentValue == MaxValue)
                {
                    // Иначе если оно равно максимальному, то вызываем событие, случившееся когда текущее значение стало максимальным
                    OnBecomeMax();
                }
            }
        }

        /// <summary>
        /// Метод устанавливает границы и текущее значение
        /// </summary>
        public void SetValues(float minValue = 0, float maxValue = Mathf.Infinity, float currentValue = 0)
        {
            // The bounds are assigned before CurrentValue so the clamp uses the new range. With
            // all defaults the range is 0 to infinity and the current value is 0, which raises
            // OnBecomeMin.
            MinValue = minValue;
            MaxValue = maxValue;
            CurrentValue = currentValue;
        }

        /// <summary>
        /// Текущие проценты
        /// </summary>
        public float Percents { get { return (_currentValue - MinValue) / (MaxValue - MinValue); } }

        /// <summary>
        /// Устанавливает текущее значение в максимальное
        /// </summary>
        public void SetCurrentToMax()
        {
            // Writes the field directly, so no clamping is done and none of the change or max
            // events fire.
            _currentValue = MaxValue;
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.UI.Slider (the value stays between 0 and maxValue).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float _value;
        private float _maxValue = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            // The lower bound is fixed at 0, whereas Unity's Slider clamps to its own minValue,
            // which this stub lacks.
            float clamped = Math.Clamp(input, 0f, Math.Max(0f, _maxValue));
            if (clamped == _value)
            {
                return;
            }
            _value = clamped;
            onValueChanged.Invoke(_value);
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}

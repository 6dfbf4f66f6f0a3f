// Stand-in for the Unity engine: UnityEngine.UI.Dropdown.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        private int _value;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public Image captionImage { get; set; }

        // A new value, kept within the options, is shown and raises onValueChanged.
        public int value
        {
            get { return _value; }
            set
            {
                int clamped = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (clamped == _value)
                {
                    return;
                }
                _value = clamped;
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionImage != null)
            {
                // Only the caption image's sprite is set here, whereas Unity's Dropdown also
                // writes the option's text to its caption text and hides the caption image when
                // the sprite is null.
                captionImage.sprite = _value < options.Count ? options[_value].image : null;
            }
        }

        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }

            public Sprite image { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }
    }
}

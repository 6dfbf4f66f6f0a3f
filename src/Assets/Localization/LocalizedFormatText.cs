/*
 * Formats the localized value before LocalizedText puts it on the label. In one mode, the
 * localized value is itself the format string, filled from _textArgs. In the other mode, the value
 * becomes argument {0} of _format, and the serialized arguments follow it as {1} onward.
 */
namespace LocalizationHelpers
{
	public class LocalizedFormatText : LocalizedText
    {
        [UnityEngine.SerializeField]
        private bool _useKeyAsFormat;
        [UnityEngine.SerializeField]
        private string _format = "{0} {1}";
        [UnityEngine.SerializeField]
        private string[] _textArgs = new string[] { };

        /// <summary>
        /// A leading slot is inserted once so that SetText can place the localized text in it. For
        /// example, args ["5"] become ["", "5"], and the text "Level" with "{0} {1}" yields "Level
        /// 5".
        /// </summary>
        private void Awake()
        {
            if (!_useKeyAsFormat)
            {
                var additionalArgs = new System.Collections.Generic.List<string>(_textArgs);
                additionalArgs.Insert(0, string.Empty);
                _textArgs = additionalArgs.ToArray();
            }
        }

        protected override void SetText(string text)
        {
            string format = _format;
            if (_useKeyAsFormat)
            {
                format = text;
            }
            else
            {
                _textArgs[0] = text;
            }

            // If the format references an index that _textArgs does not have, string.Format throws
            // a FormatException.
            base.SetText(string.Format(format, _textArgs));
        }
	}
}

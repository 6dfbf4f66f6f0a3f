/*
 * Writes the application version followed by the device model in parentheses into a label once, at
 * start.
 */
using TMPro;
using UnityEngine;

namespace SimpleUI
{
    public class AppInfo : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _text;

        private void Start()
        {
            _text.text = $"V.{Application.version}" + $"({SystemInfo.deviceModel})";
        }
    }
}

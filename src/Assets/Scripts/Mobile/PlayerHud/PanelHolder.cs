/*
 * Toggles _panel on or off each time the custom Build button is released.
 */
using CustomInput;
using UnityEngine;

public class PanelHolder : MonoBehaviour
{
    [SerializeField] private GameObject _panel;

    private void Update()
    {
        if (CustomButton.AllButtons1["Build"].GetButtonUp())
        {
            _panel.SetActive(!_panel.activeSelf);
        }
    }
}

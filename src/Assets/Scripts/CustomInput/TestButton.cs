/*
 * A debug script that logs the "Test" button's down, held and up states and both mouse axes every
 * frame; each lookup throws if that name has not been registered.
 */
using UnityEngine;

public class TestButton : MonoBehaviour
{
    private void Update()
    {
        if (CustomInput.CustomButton.AllButtons1["Test"].GetButtonDown())
        {
            Debug.Log(gameObject.name + " was down");
        }

        if (CustomInput.CustomButton.AllButtons1["Test"].GetButton())
        {
            Debug.Log(gameObject.name + " was pressed");
        }

        if (CustomInput.CustomButton.AllButtons1["Test"].GetButtonUp())
        {
            Debug.Log(gameObject.name + " was uped");
        }

        Debug.Log("Mouse X - " + CustomInput.CustomAxis.AllAxis["Mouse X"].GetAxisValue() + "___Mouse Y - " + CustomInput.CustomAxis.AllAxis["Mouse Y"].GetAxisValue());
    }
}

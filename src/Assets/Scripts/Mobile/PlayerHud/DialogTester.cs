/*
 * On each release of the Space key, shows a test dialog whose callbacks log their calls; its click
 * callback opens a second dialog with its own logging callbacks.
 */
using UnityEngine;
using SimpleUI;

public class DialogTester : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            Dialog.Show("TestTitle_1", "TestText_1", null, () =>
            {
                Debug.Log("Show_1");
            }, () =>
            {
                Debug.Log("Click_1");
                // Opening the second dialog from inside the first dialog's click callback chains
                // one dialog after the other.
                Dialog.Show("TestTitle_2", "TestText_2", null, () =>
                {
                    Debug.Log("Show_2");
                }, () =>
                {
                    Debug.Log("Click_2");
                }, () =>
                {
                    Debug.Log("Close_2");
                }, null);
            }, () =>
            {
                Debug.Log("Close_1");
            }, null);
        }
    }
}

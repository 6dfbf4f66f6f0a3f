// Stand-in for Stan's Assets (Android Native): AndroidMessage, a native message box; here the message goes to the log.
using UnityEngine;

public class AndroidMessage
{
    private AndroidMessage()
    {
    }

    public static AndroidMessage Create(string title, string message)
    {
        Debug.Log(title + ": " + message);
        return new AndroidMessage();
    }
}

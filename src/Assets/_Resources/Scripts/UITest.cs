/*
 * Debug UI helpers: writes Name and a value into this object's Text, and loads scenes by build
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITest : MonoBehaviour
{
    public string Name;

    public void ChangeValue(float value)
    {
        GetComponent<Text>().text = Name +" "+ value;
    }

    public void LoadLevel(int levelIndex)
    {
        Application.LoadLevel(levelIndex);
    }
}

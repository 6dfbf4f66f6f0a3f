/*
 * Recolors this object from per-channel float inputs, or randomly when it is clicked. The target
 * is the object's Renderer material if it has one, otherwise its Light. If it has neither, nothing
 * is changed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeColor : MonoBehaviour, IPointerClickHandler
{
    void OnEnable()
    {
    }

    public void SetRed(float value)
    {
        OnValueChanged(value, 0);
    }

    public void SetGreen(float value)
    {
        OnValueChanged(value, 1);
    }

    public void SetBlue(float value)
    {
        OnValueChanged(value, 2);
    }

    /// <summary>
    /// The channel index goes to Unity's Color indexer, where 0, 1 and 2 are red, green and blue.
    /// The value replaces only that channel, so the other channels keep their current values.
    /// </summary>
    public void OnValueChanged(float value, int channel)
    {
        // White is only a starting value. If there is no Renderer or Light, the color is built
        // here but never written anywhere.
        Color currentColor = Color.white;
        if (GetComponent<Renderer>() != null)
        {
            // Reading Renderer.material gives this renderer its own material instance, so a shared
            // material on other objects is not changed.
            currentColor = GetComponent<Renderer>().material.color;
        }
        else if (GetComponent<Light>() != null)
        {
            currentColor = GetComponent<Light>().color;
        }

        currentColor[channel] = value;

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.color = currentColor;
        }
        else if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().color = currentColor;
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        if (GetComponent<Renderer>() != null)
        {
            // Random.value gives each channel a value from 0 to 1, and alpha is fixed at 1, so the
            // new color is always opaque.
            GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value, 1.0f);
        }
        else if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().color = new Color(Random.value, Random.value, Random.value, 1.0f);
        }
    }
}

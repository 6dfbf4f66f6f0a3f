/*
 * Sets the attached Image to full opacity when active, or to 20% alpha when inactive, keeping its
 * white tint.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultImage : MonoBehaviour
{
    public void Init(bool active)
    {
        Image image = GetComponent<Image>();

        if (active)
        {
            image.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            image.color = new Color(1f, 1f, 1f, 0.2f);
        }
    }
}

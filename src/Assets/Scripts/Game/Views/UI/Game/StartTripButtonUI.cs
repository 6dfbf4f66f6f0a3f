/*
 * Tints a button's cover image with one of two inspector-set colours to show whether a trip can be
 * started.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartTripButtonUI : MonoBehaviour
{
    [SerializeField] private Image _cover;
    [SerializeField] private Color _activeColor;
    [SerializeField] private Color _inactiveColor;

    public void State(bool canUse)
    {
        _cover.color = canUse ? _activeColor : _inactiveColor;
    }
}

/*
 * Relays Unity pointer-down and pointer-up on this object to plain C# events, so other scripts can
 * subscribe without implementing the EventSystems interfaces. RequireComponent keeps an Image
 * present as the graphic the EventSystem raycasts against.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class CustomButtonTouchHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public event Action PointerDownEvent;
    public event Action PointerUpEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (PointerDownEvent != null)
        {
            PointerDownEvent();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PointerUpEvent != null)
        {
            PointerUpEvent();
        }
    }
}

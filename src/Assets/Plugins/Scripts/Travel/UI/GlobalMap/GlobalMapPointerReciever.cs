/*
 * Gives its object a screen-edge pointer while enabled: each enable spawns a new pointer aimed at
 * this transform, and each disable destroys it.
 */
using UnityEngine;

public class GlobalMapPointerReciever : MonoBehaviour
{
    [SerializeField]
    private Sprite _icon;

    [SerializeField]
    private Vector3 _targetWorldOffset;

    private GlobalMapObjectPointer _pointer;

    private void OnEnable()
    {
        _pointer = GlobalMapObjectPointer.Get();
        _pointer.SetPointer(transform, _icon, _targetWorldOffset);
    }

    private void OnDisable()
    {
        if (_pointer != null)
            _pointer.Remove();
    }
}

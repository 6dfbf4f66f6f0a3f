/*
 * Button that flies the map camera to the transform given by Init, reading its position at click
 * time; Init must run before the first click.
 */
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using UnityEngine.UI;

public class AimOnGlobalMapUnit : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    private Transform _buttonTarget;

    private void Awake()
    {
        _button.onClick.AddListener(OnButtonClick);
    }

    public void Init(Transform target)
    {
        _buttonTarget = target;
    }

    private void OnButtonClick()
    {
        Core.GlobalMap.CameraMover.Instance.SetPositionToMove(_buttonTarget.position);
    }
}

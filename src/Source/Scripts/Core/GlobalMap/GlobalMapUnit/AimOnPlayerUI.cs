/*
 * Button that plays a GUI sound and flies the map camera to the raft. The raft transform is stored
 * in Start, so each click uses its current position.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class AimOnPlayerUI : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    private Transform _buttonTarget;

    private void Start()
    {
        _button.onClick.RemoveAllListeners();
        _button.onClick.AddListener(OnButtonClick);
        _buttonTarget = RaftMover.instance.transform;
    }

    private void OnButtonClick()
    {
        PlayGUISound();
        Core.GlobalMap.CameraMover.Instance.SetPositionToMove(_buttonTarget.position);
    }

    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)",1);
    }
}

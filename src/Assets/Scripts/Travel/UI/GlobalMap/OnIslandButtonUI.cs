/*
 * Keeps a button over the raft's current island on screen and lets the player go ashore by loading
 * that island's scene. LateUpdate hides the button while the raft mover is moving or the travel
 * module reports a trip. Otherwise it moves the button to the island's screen point plus the
 * offset. A click checks the same condition again before loading.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using Core;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class OnIslandButtonUI : MonoBehaviour
{
    [SerializeField]
    private GameObject _content;

    [SerializeField]
    private Button _button;

    [SerializeField]
    private Vector3 _offset;

    private RaftTravelModule _raftTravelModule;

    private void Start()
    {
        _raftTravelModule = UnitySharedLogic.Instance.SharedLogic.Get<RaftTravelModule>();
        _button.onClick.RemoveAllListeners();
        _button.onClick.AddListener(GoToIsland);
    }

    // Shown over the island the raft lies at, once it is not sailing.
    private void LateUpdate()
    {
        var isAtIsland = !RaftMover.instance.IsMoving && !_raftTravelModule.GetIsTravel();
        _content.SetActive(isAtIsland);

        if (isAtIsland && Camera.main != null)
        {
            // Screen position of the island's world position, shifted by the offset in screen
            // units.
            transform.position = Camera.main.WorldToScreenPoint(TravelManager.instance.GetCurrentIsland().transform.position) + _offset;
        }
    }

    private void GoToIsland()
    {
        if (RaftMover.instance.IsMoving || _raftTravelModule.GetIsTravel())
        {
            return;
        }

        MasterAudio.PlaySound("GUI (1)", 1);
        SceneLoader.Load(TravelManager.instance.GetCurrentIslandConfig().SceneName);
    }
}

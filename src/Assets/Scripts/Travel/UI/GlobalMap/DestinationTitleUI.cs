/*
 * Keeps two labels showing an island name, with a title that reads as the current island while the
 * raft is stationary or as the destination while it travels. Start waits one frame before fetching
 * RaftTravelModule. It then listens for travel-state events and localization changes, so the
 * labels refresh on either one.
 */
using System.Collections;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using TMPro;
using UnityEngine;

public class DestinationTitleUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _destinationTitle;

    [SerializeField]
    private TextMeshProUGUI _destinationName;

    /// <summary>
    /// Last travel state received; Localize reuses it to choose the title key after a language
    /// change.
    /// </summary>
    private bool _currentState;

    private RaftTravelModule _travelModule;

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        _travelModule =
             SingletonMonoBehaviour<UnitySharedLogic>.Instance
                .SharedLogic
                .Get<RaftTravelModule>();
        GameLocalization.OnLocalizationChanged += Localize;
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager
           .SubscribeTo<RaftTravelStateChangedEvent>(TravelModuleStateChangedHandler);

        ShowDestination(_travelModule.GetIsTravel());
    }

    /// <summary>
    /// On the first enable Start has not run yet and _travelModule is null, so Start makes the
    /// first subscription. Later re-enables subscribe here.
    /// </summary>
    private void OnEnable()
    {
        if (_travelModule == null)
        {
            return;
        }

        GameLocalization.OnLocalizationChanged += Localize;
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager
           .SubscribeTo<RaftTravelStateChangedEvent>(TravelModuleStateChangedHandler);

        ShowDestination(_travelModule.GetIsTravel());
    }

    /// <summary>
    /// Mirrors OnEnable. It is skipped before Start has fetched the module, and otherwise it
    /// removes both handlers so a disabled object gets no updates.
    /// </summary>
    private void OnDisable()
    {
        if (_travelModule == null)
            {
            return;
        }

        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager
           .UnSubscribeTo<RaftTravelStateChangedEvent>(TravelModuleStateChangedHandler);
        GameLocalization.OnLocalizationChanged -= Localize;
    }

    private void TravelModuleStateChangedHandler(RaftTravelStateChangedEvent eventData)
    {
        ShowDestination(eventData.IsTravel);
    }

    private void Localize()
    {
        if (!_currentState)
        {
            _destinationName.text = GameLocalization.Localize(TravelManager.instance.GetIslandConfig(TravelManager.instance.GetCurrentIsland().nameKey).GetNameKey());
            _destinationTitle.text = GameLocalization.Localize("current_island_title_key");
            return;
        }

        _destinationName.text = GameLocalization.Localize(TravelManager.instance.GetIslandConfig(TravelManager.instance.GetCurrentIsland().nameKey).GetNameKey());
        _destinationTitle.text = GameLocalization.Localize("destination_title_key");
    }

    private void ShowDestination(bool state)
    {
        _currentState = state;

        // Both branches fill the name label from the current island's configured name key; only
        // the title key depends on the travel state.
        if (!_currentState)
        {
            _destinationName.text = GameLocalization.Localize(TravelManager.instance.GetIslandConfig(TravelManager.instance.GetCurrentIsland().nameKey).GetNameKey());
            _destinationTitle.text = GameLocalization.Localize("current_island_title_key");
            return;
        }

        _destinationName.text = GameLocalization.Localize(TravelManager.instance.GetIslandConfig(TravelManager.instance.GetCurrentIsland().nameKey).GetNameKey());
        _destinationTitle.text = GameLocalization.Localize("destination_title_key");
    }
}

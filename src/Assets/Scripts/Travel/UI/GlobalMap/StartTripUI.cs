/*
 * Fills and opens the trip panel for a chosen island and route, and starts or cancels the trip
 * from its buttons. ShowStartTripPanel must run before any button is pressed, since it stores the
 * island and route the buttons use. Both start buttons are enabled only while the energy manager
 * allows the route's energy, and StartTrip checks again on click. Closing clears the travel
 * manager's route.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StartTripUI : MonoBehaviour
{
    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private Image _islandImage;

    [SerializeField]
    private TextMeshProUGUI _islandName;

    [SerializeField]
    private TextMeshProUGUI _tripTime;

    [SerializeField]
    private TextMeshProUGUI _energyNeeded;

    [SerializeField]
    private Button _startTripButton;

    [SerializeField]
    private Button _fastTravelButton;

    [SerializeField]
    private Button _closeButton;

    private AreaIsland _island;
    private Route _route;

    public void ShowStartTripPanel(AreaIsland island, Route route, Island islandConfig)
    {
        if (route == null)
        {
            // A null route leaves the panel as it was, closed or still showing the last trip.
            return;
        }

        _island = island;
        _route = route;

        _islandImage.sprite = islandConfig.LoadIslandSprite();
        _islandName.text = GameLocalization.Localize(islandConfig.GetNameKey());
        var seconds = route.Distance * RaftTravelModule.MillisecondsPerDistance / 1000;
        // Shown as hours:minutes:seconds, two digits each; with whole-number values, 4500 seconds
        // reads 01:15:00.
        _tripTime.text = $"{seconds / 60 / 60:00}:{seconds / 60 % 60:00}:{seconds % 60:00}";
        _energyNeeded.text = route.EnergyNeeded.ToString();
        _startTripButton.interactable = EnergyManager.instance.CanTravel(route.EnergyNeeded);
        _fastTravelButton.interactable = _startTripButton.interactable;

        // Listeners are replaced on each show, so the buttons act only on this route and earlier
        // lambdas do not stack.
        _startTripButton.onClick.RemoveAllListeners();
        _startTripButton.onClick.AddListener(() => StartTrip(false));
        _fastTravelButton.onClick.RemoveAllListeners();
        _fastTravelButton.onClick.AddListener(() => StartTrip(true));
        _closeButton.onClick.RemoveAllListeners();
        _closeButton.onClick.AddListener(Close);

        _panel.SetActive(true);
    }

    // A fast trip spends the route's energy at once and arrives at once.
    private void StartTrip(bool asFastTravel)
    {
        MasterAudio.PlaySound("GUI (1)", 1);
        // Energy may have changed since the panel opened, so it is checked again; the click sound
        // plays either way.
        if (!EnergyManager.instance.CanTravel(_route.EnergyNeeded))
        {
            return;
        }

        TravelManager.instance.StartNewTrip(_island.nameKey, asFastTravel, _route.EnergyNeeded);
        _panel.SetActive(false);
    }

    private void Close()
    {
        MasterAudio.PlaySound("GUI (1)", 1);
        TravelManager.instance.ClearRoute();
        _panel.SetActive(false);
    }
}

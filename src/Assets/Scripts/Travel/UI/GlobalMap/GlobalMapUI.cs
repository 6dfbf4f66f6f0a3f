/*
 * Runs the global-map screen. On Start it subscribes to TravelManager's trip-can-start event and
 * wires the backpack button to open the inventory with the player doll. When the event fires, it
 * shows the start-trip panel unless the island's nameKey matches what
 * RaftTravelModule.GetFromTravel returns.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SimpleUI;
using SimpleUI.Inventory;
using UnityEngine;
using UnityEngine.UI;

public class GlobalMapUI : MonoBehaviour
{
    public static GlobalMapUI Instance;

    [SerializeField]
    private Button _backpackButton;

    [SerializeField]
    private Button _coinButton;

    [SerializeField]
    private Button _energyButton;

    [SerializeField]
    private OnIslandButtonUI _buttonOnIsland;

    [SerializeField]
    private StartTripUI _startTripUi;

    [SerializeField]
    private RectTransform _onMapUi;

    private void OnDestroy()
    {
        // Undoes the subscription made in Start so the event stops calling into this destroyed
        // object.
        TravelManager.instance.onTripCanStart -= ShowTripPanel;
    }

    public RectTransform GetOnMapUiTransform()
    {
        return _onMapUi;
    }

    private void OnEnable()
    {
        // Set on each enable, so it points at the most recently enabled instance.
        Instance = this;
    }

    private void Start()
    {
        TravelManager.instance.onTripCanStart += ShowTripPanel;

        _backpackButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.GetOrCreate<InventoryView>()
               .ShowWtihPlayerDoll();
        });
    }

    private void ShowTripPanel(AreaIsland island, Route route, Island islandConfig)
    {
        if (SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic
               .Get<RaftTravelModule>()
               .GetFromTravel() != island.nameKey)
        {
            _startTripUi.ShowStartTripPanel(island, route, islandConfig);
        }
    }
}

/*
 * Popup that describes an event island found by matching islandName against definition Ids,
 * showing its localized name, description and sprite. Its show button flies the camera to the
 * island's transform from TravelManager and closes the popup. Listeners are rebound on every call.
 */
using I2.Loc;
using SharedLogic.ConcreteSharedLogic.src.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EventIslandShow : PopUp
{
    [SerializeField]
    private Image _islandImage;
    [SerializeField]
    private TextMeshProUGUI _islandName;
    [SerializeField]
    private TextMeshProUGUI _islandDescription;
    [SerializeField]
    private Button _showIsland;
    [SerializeField]
    private Button _closeWindow;

    public void ShowIsland(string islandName)
    {
        // Expects a definition whose Id equals islandName.
        var Island = ConcreteSharedLogic.src.Items.Definitions.GetAll<Island>().Find(x => x.Id == islandName);

        _islandName.text = GameLocalization.Localize(Island.GetNameKey());
        _islandDescription.text = GameLocalization.Localize(Island.GetDescriptionKey());

        _showIsland.onClick.RemoveAllListeners();
        _showIsland.onClick.AddListener(() => 
        {
            Core.GlobalMap.CameraMover.Instance.SetPositionToMove(TravelManager.instance.GetIslandTrans(islandName).position);
            DisableWindow();
        });


        _closeWindow.onClick.RemoveAllListeners();
        _closeWindow.onClick.AddListener(DisableWindow);

        _islandImage.sprite = Island.LoadIslandSprite();

        ShowWindow();
    }
}

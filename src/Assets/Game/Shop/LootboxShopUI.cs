/*
 * Lists every LootboxConfig whose Id matches the resource, one LootBoxObject row per pack. Rows
 * from an earlier opening are cleared first. Buying any row closes this window and then calls
 * onBuyAction, which LootboxBuyWindowUI uses to refresh its chest count and show Open.
 */
using System;
using System.Linq;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using TMPro;
using UnityEngine;

public class LootboxShopUI : PopUp
{
    [SerializeField] private TextMeshProUGUI _windowTitle;
    [SerializeField] private TextMeshProUGUI _windowDescription;
    [SerializeField] private Transform _lootboxContent;
    [SerializeField] private GameObject _lootboxGameObject;
    public void InitWindow(ShopResource resource, Action onBuyAction)
    {
        _windowTitle.text = GameLocalization.Localize($"{resource.id}_nameKey");
        _windowDescription.text = GameLocalization.Localize("choose_lootbox_count_key");
        var lootboxConfigs = Definitions.GetAll<LootboxConfig>().Where(x => x.Id == resource.id);
        // Old rows are removed so that each call lists only the packs for the given resource.
        for (var i = 0; i < _lootboxContent.childCount; i++)
        {
            Destroy(_lootboxContent.GetChild(i).gameObject);
        }
        foreach (var lootboxConfig in lootboxConfigs)
        {
            var newGameObject = Instantiate(_lootboxGameObject, _lootboxContent, false);
            newGameObject.GetComponent<LootBoxObject>().InitLootboxObject(lootboxConfig, () =>
            {
                DisableWindow();
                onBuyAction();
            });
        }
        ShowWindow();
    }

    private void DisableWindow()
    {
        base.DisableWindow();
    }
}

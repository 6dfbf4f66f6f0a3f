/*
 * Manages the shop's tab bar, where each ToggleObject ties a toggle to a scroll content panel and
 * a shop type. Toggles are registered with the group once, either from Start or from the first
 * ShowContent call. Any value change then shows that toggle's panel, hides the others and plays a
 * click sound. ShowContent switches tabs from code by setting toggle states and activating the
 * matching panel, and UpdateNotifiers puts a count badge on each tab except Mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopContents : MonoBehaviour
{
    [Serializable]
    private class ToggleObject
    {
        public TextMeshProUGUI CountOfNotif;
        public GameObject NotifyGameObject;
        public Toggle CurrentToggle;
        public GameObject ScrollContent;
        public ShopManagerUI.ShopType ShopType;
    }

    /// <summary>
    /// Guards RegisterToggles so listeners are added only once, even when ShowContent runs before
    /// Start.
    /// </summary>
    bool _isTogglesRegistrationPassed = false;

    [SerializeField]
    private ToggleGroup _toggleGroup;

    [SerializeField]
    private List<ToggleObject> _allToggles;

    private void Start()
    {
        RegisterToggles();
    }

    void RegisterToggles()
    {
        if (_isTogglesRegistrationPassed)
        {
            return;
        }

        foreach (var toggle in _allToggles)
        {
            _toggleGroup.RegisterToggle(toggle.CurrentToggle);
            // The listener ignores the new value, so the toggle whose event fires last decides
            // which panel stays visible.
            toggle.CurrentToggle.onValueChanged.AddListener(b => { ActivateContent(toggle); });
            toggle.CurrentToggle.onValueChanged.AddListener(isOn=> PlayGUISound());
        }

        SetDefault();
        _isTogglesRegistrationPassed = true;
    }

    void SetDefault()
    {
        // Assumes at least one toggle is configured; the first one is the default tab.
        ActivateContent(_allToggles[0]);
    }

    void ActivateContent(ToggleObject toggle)
    {
        for (int i = 0; i < _allToggles.Count; i++)
        {
            _allToggles[i].ScrollContent.SetActive(_allToggles[i] == toggle);
        }
    }

    void SetActiveToggle(ToggleObject toggleObject, bool isOn)
    {
        toggleObject.CurrentToggle.isOn = isOn;
    }

    public Transform GetShopContent(ShopManagerUI.ShopType type)
    {
        // Throws if no toggle has this type, since Find returns null. The panel must also hold a
        // ScrollRect.
        return _allToggles.Find(x => x.ShopType == type).ScrollContent.GetComponent<ScrollRect>().content;
    }

    public void ShowContent(ShopManagerUI.ShopType type)
    {
        // Registers first so the toggles are in the group and SetDefault has run before the
        // requested tab is forced on.
        RegisterToggles();
        SetActiveToggle(type);
        ActivateContent(GetToggleObject(type));
    }

    void SetActiveToggle(ShopManagerUI.ShopType type)
    {
        for (int i = 0; i < _allToggles.Count; i++)
        {
            SetActiveToggle(_allToggles[i], _allToggles[i].ShopType == type);
        }
    }

    void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }

    ToggleObject GetToggleObject(ShopManagerUI.ShopType type)
    {
        return _allToggles.Find(x => x.ShopType == type);
    }

    public Toggle GetToggle(ShopManagerUI.ShopType type)
    {
        return _allToggles.Find(x => x.ShopType == type).CurrentToggle;
    }

    public ShopManagerUI.ShopType GetActiveShop()
    {
        for (int i = 0; i < _allToggles.Count; i++)
        {
            // activeInHierarchy is false for every panel while the shop itself is inactive, in
            // which case this falls back to Best.
            if (_allToggles[i].ScrollContent.activeInHierarchy)
            {
                return _allToggles[i].ShopType;
            }
        }

        return ShopManagerUI.ShopType.Best;
    }

    public void UpdateNotifiers()
    {
        bool isTutorialCompleted = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<TutorialModule>().IsTutorialCompleted();

        for (int i = 0; i < _allToggles.Count; i++)
        {
            ToggleObject shopToggleObject = _allToggles[i];

            if (shopToggleObject.ShopType == ShopManagerUI.ShopType.Mail)
            {
                continue;
            }

            if (isTutorialCompleted)
            {
                List<SpecialOfferConfig> allSpecialOfferConfigs = Definitions.GetAll<SpecialOfferConfig>();
                List<ShopResource> allShopResources = Definitions.GetAll<ShopResource>();

                // The badge count is the ads available for this shop type plus each active special
                // offer marked InShop whose shop resource with the same id belongs to this type.
                // For example, 2 ready ads and 1 such offer show 3.
                int availableCount = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic
                    .Get<ShopModule>().GetAvailableAdsCount(shopToggleObject.ShopType.ToString());

                List<string> offers = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SpecialOfferModule>().GetActveOffersIds();

                foreach (string specialOffer in offers)
                {
                    // Both First calls throw if an active offer id has no config or no shop
                    // resource.
                    SpecialOfferConfig specialOfferConfig = allSpecialOfferConfigs.First(x => x.Id == specialOffer);
                    if (specialOfferConfig.InShop &&
                        allShopResources.First(x => x.id == specialOffer).ShopType ==
                        shopToggleObject.ShopType.ToString())
                    {
                        availableCount++;
                    }
                }

                shopToggleObject.NotifyGameObject.SetActive(availableCount > 0);
                shopToggleObject.CountOfNotif.text = $"{availableCount}";
            }
            else
            {
                shopToggleObject.NotifyGameObject.SetActive(false);
            }
        }
    }
}

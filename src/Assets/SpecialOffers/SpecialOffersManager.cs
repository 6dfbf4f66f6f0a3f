/*
 * Decides which special offers to activate and rebuilds their HUD cards. SetSpecialOffers first
 * runs CheckAllConditions, which refreshes module references and regroups the config condition
 * rows by offer ID. It then starts at most one inactive offer whose conditions all pass and whose
 * cooldown has run out. Next, CreateCorrectSpecialOffers destroys every existing card and creates
 * one per active offer with a non-zero timer and no pending delay. It opens the full offer window
 * for offers that can still get their first showing. Conditions are re-read from Definitions on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

public class SpecialOfferManager : MonoBehaviour
{
    [SerializeField]
    private Transform _specialOfferContent;
    [SerializeField]
    private GameObject _specialOfferObject;

    private EnergyModule _energyModul;
    private BuildModule _buildModul;
    private ExperienceModule _expModul;
    private RaftTravelModule _travelModule;
    private PlayerInventoryModule _inventoryModule;
    private EquipmentModule _equipmentModule;
    private SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule _statisticModule;
    private CraftModule _craftModule;
    private SpecialOfferModule _specialOfferModule;

    /// <summary>
    /// Scratch reference used only while LoadAllConditions merges rows into
    /// _specialOfferConditions.
    /// </summary>
    private SpecialOfferCondition _tempCondition;
    private List<SpecialOfferConditionConfig> _configConditions;
    /// <summary>
    /// Maps each offer ID to its grouped conditions; rebuilt from scratch by each
    /// LoadAllConditions.
    /// </summary>
    private Dictionary<string, SpecialOfferCondition> _specialOfferConditions;

    /// <summary>
    /// Проверить все условия и создать нужные карточки со спец оффером
    /// </summary>
    /// <returns> Если приходит true - нужно отправить сообщение аналитику, что появился спец. оффер </returns>
    public bool SetSpecialOffers()
    {
        // Conditions are evaluated before the cards are built, so an offer started in this call
        // gets its card and first showing in the same pass.
        var isAnyNewOfferActive = CheckAllConditions();
        CreateCorrectSpecialOffers();
        return isAnyNewOfferActive;
    }

    private void CreateCorrectSpecialOffers()
    {
        // Удаляем всё.
        for (var i = 0; i < _specialOfferContent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount and the GetChild indexes
            // stay stable while the loop visits every child.
            Destroy(_specialOfferContent.GetChild(i).gameObject);
        }

        // Offer configs, searched for each active ID below; First throws if an active ID has no
        // matching config entry.
        var s = Definitions.GetAll<SpecialOfferConfig>();
        foreach (var offerId in _specialOfferModule.GetActveOffersIds())
        {
            // Какая-ишь проблема с таймерами.
            if (s.First(x => x.Id == offerId).Timer == 0 || _specialOfferModule.GetDelayTimerLeft(offerId) > 0)
            {
                // Offers with a zero Timer, or with a delay still counting down, get no card in
                // this pass.
                continue;
            }

            var specialOffer = Instantiate(_specialOfferObject, _specialOfferContent, false);
            // A card is created for every remaining active offer, whether or not the full offer
            // window is opened below.
            specialOffer.GetComponent<SpecialOfferItemHUD>().StartOnHUDOffer(offerId, () => { });

            // Показываем спец оффер, если это первый показ и он в норме.
            if (!_specialOfferModule.CanShowOffer(offerId))
            {
                continue;
            }

            // Marks the first showing before opening the window, and flags the shop UI for a
            // refresh through NeedUpdate.
            _specialOfferModule.FirstShowOffer(offerId);
            ShopManagerUI.Instance.NeedUpdate = true;
            ShowOffer(offerId);
        }
    }

    private bool CheckAllConditions()
    {
        // Module references are refreshed on every call, so this check does not depend on Awake or
        // Start order.
        GetAllModules();
        LoadAllConditions();

        foreach (var offerKeyValue in _specialOfferConditions)
        {
            var trueConditions = 0;

            // Если он уже активирован
            if (_specialOfferModule.IsOfferActive(offerKeyValue.Key))
            {
                // Offers that are already active are skipped, so this method never restarts a
                // running offer.
                continue;
            }

            // Conditions are combined with AND, in list order. The first false one breaks out.
            // After each true one, the count is compared with the list size, so the cooldown check
            // is reached only when the last condition has just passed. Example: with 3 conditions,
            // passes 1 and 2 continue, and pass 3 reaches the cooldown check.
            foreach (var condition in offerKeyValue.Value.Conditions)
            {
                var isCondTrue = CheckConditionByType(condition.ConditionType, condition.CompareType, condition.CompareId,
                    condition.CompareCounter, offerKeyValue.Key);

                if (isCondTrue)
                {
                    trueConditions += 1;
                }
                else
                {
                    break;
                }

                if (trueConditions != offerKeyValue.Value.Conditions.Count)
                {
                    continue;
                }

                // Таймер уже прошел - должен активироваться.
                if (_specialOfferModule.GetCooldownTimeLeft(offerKeyValue.Key) <= 0)
                {
                    // Returning here stops the scan, so at most one offer starts per call; true
                    // tells the caller that a new offer appeared.
                    _specialOfferModule.StartOffer(offerKeyValue.Key);
                    return true;
                }
            }
        }

        // No offer was started: either none met all its conditions, or each one that did still had
        // cooldown time left.
        return false;
    }

    private void ShowOffer(string offerId)
    {
        var specOffer = SimpleUI.SimpleUI.Instance.GetOrCreate<SpecialOfferUI>();
        specOffer.Show(offerId);
    }

    private void GetAllModules()
    {
        _energyModul = UnitySharedLogic.Instance.SharedLogic.Get<EnergyModule>();
        _buildModul = UnitySharedLogic.Instance.SharedLogic.Get<BuildModule>();
        _expModul = UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>();
        _travelModule = UnitySharedLogic.Instance.SharedLogic.Get<RaftTravelModule>();
        _inventoryModule = UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>();
        _statisticModule = UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>();
        _craftModule = UnitySharedLogic.Instance.SharedLogic.Get<CraftModule>();
        _equipmentModule = UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>();
        _specialOfferModule = UnitySharedLogic.Instance.SharedLogic.Get<SpecialOfferModule>();
    }

    private void LoadAllConditions()
    {
        // 1. Загружаем все условия.
        _configConditions = Definitions.GetAll<SpecialOfferConditionConfig>();
        // A new dictionary on each call discards any conditions loaded earlier.
        _specialOfferConditions = new Dictionary<string, SpecialOfferCondition>();

        // 2. Заполняем from config
        foreach (var offerCond in _configConditions)
        {
            // convert type и compareType
            SpecialOfferConditionType cType = (SpecialOfferConditionType) Enum.Parse(typeof(SpecialOfferConditionType), offerCond.ConditionType);
            // Both Enum.Parse calls throw ArgumentException for a name that matches no enum
            // member, which aborts the whole load.
            ConfigUtils.CompareType compareType =
                (ConfigUtils.CompareType) Enum.Parse(typeof(ConfigUtils.CompareType), offerCond.CompareType);

            // Rows that share an OfferId are merged: an existing entry's list is extended, and
            // otherwise a new entry is started. Example: rows (A, PlayerLevel), (B,
            // BlueprintOpen), (A, ItemEquipped) give A two conditions and B one, in config order.
            if (_specialOfferConditions.ContainsKey(offerCond.OfferId) && _specialOfferConditions[offerCond.OfferId] != null)
            {
                _tempCondition = _specialOfferConditions.First(x => x.Key == offerCond.OfferId).Value;
            }
            else
            {
                _tempCondition = new SpecialOfferCondition();
            }

            _tempCondition.AddToList(cType, compareType, offerCond.CompareId, offerCond.CompareCounter);

            // Обноваляем объект
            _specialOfferConditions.Remove(offerCond.OfferId);
            // Remove followed by Add replaces the entry; for an existing ID, it stores back the
            // same object that was just extended.
            _specialOfferConditions.Add(offerCond.OfferId, _tempCondition);
        }
    }

    private bool CheckConditionByType(
        SpecialOfferConditionType conditionType,
        ConfigUtils.CompareType compareType,
        string compareId,
        int compareCounter, string offerId)
    {
        // Each type reads one module. Count-based types go through ConfigUtils.CompareByType, with
        // the live value first and compareCounter second.
        switch (conditionType)
        {
            case SpecialOfferConditionType.BlueprintOpen:
                return _craftModule.IsRecipeOpened(compareId);
            case SpecialOfferConditionType.PlayerLevel:
                return ConfigUtils.CompareByType(compareType, _expModul.GetLvl(), compareCounter);
            case SpecialOfferConditionType.ItemEquipped:
                // Only Equal and NotEqual are handled for equipment; any other compare type breaks
                // out and ends at the final false.
                switch (compareType)
                {
                    case ConfigUtils.CompareType.Equal:
                        return _equipmentModule.IsEquiped(compareId);
                    case ConfigUtils.CompareType.NotEqual:
                        return !_equipmentModule.IsEquiped(compareId);
                }

                break;
            case SpecialOfferConditionType.InventorySlotsAvaliable:
                return ConfigUtils.CompareByType(compareType, _inventoryModule.GetFreeStacksCount(),
                    compareCounter);
            case SpecialOfferConditionType.SpecialOfferShowed:
                return ConfigUtils.CompareByType(compareType,
                    _statisticModule.GetStatisticCount(ActionType.OfferShow, compareId),
                    compareCounter);
            case SpecialOfferConditionType.CurrentIsland:
                // While travelling, both branches return false; otherwise the GetToTravel value is
                // compared with compareId.
                switch (compareType)
                {
                    case ConfigUtils.CompareType.Equal:
                        return !_travelModule.GetIsTravel() && _travelModule.GetToTravel() == compareId;
                    case ConfigUtils.CompareType.NotEqual:
                        return !_travelModule.GetIsTravel() && _travelModule.GetToTravel() != compareId;
                }

                break;
            case SpecialOfferConditionType.IslandEntered:
                return ConfigUtils.CompareByType(compareType,
                    _statisticModule.GetStatisticCount(ActionType.Travel, compareId), compareCounter);
            case SpecialOfferConditionType.TimerBetweenShow:
                // A missing timer object counts as passed; otherwise the cooldown for the timer's
                // OfferId must have run out.
                var timerObject = _specialOfferModule.GetTimerObject(offerId);
                return timerObject == null ? true : _specialOfferModule.GetCooldownTimeLeft(timerObject.OfferId) <= 0;
            case SpecialOfferConditionType.SpecialOfferActive:
                switch (compareType)
                {
                    case ConfigUtils.CompareType.Equal:
                        return _specialOfferModule.IsOfferActive(compareId);
                    case ConfigUtils.CompareType.NotEqual:
                        return !_specialOfferModule.IsOfferActive(compareId);
                }
                break;
            case SpecialOfferConditionType.SpecialOfferBought:
                return ConfigUtils.CompareByType(compareType,
                    _statisticModule.GetStatisticCount(ActionType.ItemBought, compareId), compareCounter);
            case SpecialOfferConditionType.IsDeadLastTime:
                // compareCounter is passed as a string argument; compareType and compareId play no
                // part in this case.
                return _statisticModule.GetTempStats(TemporaryStats.IsDeadLastTime, compareCounter.ToString());
            default:
                // Any condition type without a case throws instead of returning a result.
                throw new ArgumentOutOfRangeException("conditionType", conditionType, null);
        }

        // Reached only from the inner switches, when the compare type is neither Equal nor
        // NotEqual.
        return false;
    }

    #region inner classes

    /// <summary>
    /// Member names must match the ConditionType strings in SpecialOfferConditionConfig, because
    /// LoadAllConditions parses those strings with Enum.Parse.
    /// </summary>
    public enum SpecialOfferConditionType
    {
        BlueprintOpen,
        PlayerLevel,
        ItemEquipped,
        InventorySlotsAvaliable,
        SpecialOfferShowed,
        CurrentIsland,
        IslandEntered,
        TimerBetweenShow,
        SpecialOfferActive,
        SpecialOfferBought,
        IsDeadLastTime,
    }

    /// <summary>
    /// Holds all parsed condition rows for one offer in config order; the list is created on the
    /// first AddToList.
    /// </summary>
    [Serializable]
    private class SpecialOfferCondition
    {
        public string ConditionId;
        public List<Condition> Conditions;

        public void AddToList(SpecialOfferConditionType conditionType, ConfigUtils.CompareType compareType, string compareId, int compareCounter)
        {
            if (Conditions == null)
            {
                Conditions = new List<Condition>();
            }

            var condition = new Condition()
            {
                CompareType = compareType,
                ConditionType = conditionType,
                CompareId = compareId,
                CompareCounter = compareCounter
            };

            Conditions.Add(condition);
        }
    }

    /// <summary>
    /// One parsed condition row; CheckConditionByType decides per ConditionType how CompareId and
    /// CompareCounter are read.
    /// </summary>
    private class Condition
    {
        public SpecialOfferConditionType ConditionType;
        public ConfigUtils.CompareType CompareType;
        public string CompareId;
        public int CompareCounter;
    }

    #endregion
}

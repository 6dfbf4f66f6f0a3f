/*
 * A debug cheat panel that fills UnityEngine.UI dropdowns from config definitions and wires
 * buttons to direct changes in shared-logic modules. It reaches those modules through the
 * UnitySharedLogic singleton, looking them up again on each click. Awake builds every ID list,
 * dropdown and listener once, then keeps the object alive across scene loads. Each handler reads
 * the selected dropdown index back into the ID list built alongside that dropdown, so each list
 * and its options must stay in the same order. The quest cheats parse string fields of quest
 * configs into enums and then force stats or statistics to match them. Update shows the shared
 * clock and the server offset every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using static ConfigUtils;
using Core;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.SharedLogic.src.Core;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Island = SharedLogic.ConcreteSharedLogic.src.Items.Island;

public class CheatsManager : MonoBehaviour
{
    [SerializeField] private Button _doDamageButton;
    [SerializeField] private Button _healButton;
    [SerializeField] private Button _addThirstButton;
    [SerializeField] private Button _removeThirstButton;
    [SerializeField] private Button _hungerAddButton;
    [SerializeField] private Button _hungerRemoveButton;
    [SerializeField] private Button _addEnergyButton;
    [SerializeField] private Button _removeEnergyButton;
    [SerializeField] private Button _loadSceneButton;
    [SerializeField] private Button _addExpButton;
    [SerializeField] private Button _addLevelButton;
    [SerializeField] private Button _deleteSaveButton;
    [SerializeField] private Button _skipTutorButton;
    [SerializeField] private Button _addCoinsButton;
    [SerializeField] private Button _removeCoinsButton;
    [SerializeField] private Button _addBlackCoinsButton;
    [SerializeField] private Button _removeBlackCoinsButton;
    [SerializeField] private Button _clearCoins;
    [SerializeField] private Button _addTimeButton;
    [SerializeField] private Button _addTimeButtonDay;

    
    /// <summary>
    /// Option objects for the scene dropdown, built from _sceneNames in the same order, so
    /// _dropdown.value indexes straight into _sceneNames.
    /// </summary>
    private List<Dropdown.OptionData> _dropOptionDatas;
    /// <summary>
    /// Scene names shown in _dropdown, with the global map first and then each distinct island
    /// scene; LoadScene indexes it by the dropdown's selected value.
    /// </summary>
    private List<string> _sceneNames;
    [SerializeField] private Dropdown _dropdown;
    

    /// <summary>
    /// Sorted game item names, filled in the same loop as _itemsDropdown's options so both share
    /// indices for AddItems and AddItemsToMailbox.
    /// </summary>
    private List<string> _itemIds;
    [SerializeField] private Dropdown _itemsDropdown; 
    [SerializeField] private Button _add10;
    [SerializeField] private Button _add20;
    [SerializeField] private Button _add100;
    [SerializeField] private Button _addItemsToMailbox;
    [SerializeField] private InputField _addItemsInputField;

    /// <summary>
    /// Sorted quest IDs matching _questsDropdown option order; TakeQuest reads the entry at the
    /// selected index.
    /// </summary>
    private List<string> _questsIDs;
    [SerializeField] private Dropdown _questsDropdown;
    [SerializeField] private Button _completeTrackedQuest;
    [SerializeField] private Button _takeQuest;
    [SerializeField] private Button _speedUp;
    [SerializeField] private Button _invisibleMode;

    [SerializeField] private Dropdown _specialOffersDropdown;
    [SerializeField] private Button _startOfferBtn;
    [SerializeField] private Button _stopeOfferBtn;
    /// <summary>
    /// Sorted special offer IDs matching _specialOffersDropdown; both StartOffer and StopeOffer
    /// index it by the selected value.
    /// </summary>
    private List<string> _specialOffersIDs;
    
    [SerializeField] private Dropdown _eventIslandsDropdown;
    [SerializeField] private Button _activateEventIslandBtn;
    [SerializeField] private Button _deactivateEventIslandBtn;
    /// <summary>
    /// Sorted RandomIslandConfig island names matching _eventIslandsDropdown; the name doubles as
    /// the lookup key in ActivateEventIsland.
    /// </summary>
    private List<string> _eventIslandsIDs;
    
    /// <summary>
    /// Rewritten every frame by Update with the shared time and server difference.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Text _timeDataText;
    
    private void Awake()
    {
        SetAllButtonsAndLists();

        // Keeps the panel and its listeners alive when LoadScene switches scenes, so setup is not
        // repeated after a load.
        DontDestroyOnLoad(gameObject);
    }
    
    private void SetAllButtonsAndLists()
    {
        // Scene list starts with the global map, then adds each island's scene once in definition
        // order; for islands using scenes A, A, B the list becomes globalMap_1, A, B.
        List<Island> islands = Definitions.GetAll<Island>();
        _sceneNames = new List<string>();
        _sceneNames.Add("globalMap_1");
        foreach (var island in islands)
        {
            if (!_sceneNames.Exists((x) =>
            {
                return x == island.SceneName;
            }))
            {
                _sceneNames.Add(island.SceneName);
            }
        }

        _dropOptionDatas = new List<Dropdown.OptionData>();
        // Existing options are cleared before AddOptions so any entries set in the inspector
        // cannot shift the indices relative to _sceneNames.
        _dropdown.options = new List<Dropdown.OptionData>();
        foreach(var scene in _sceneNames)
            _dropOptionDatas.Add(new Dropdown.OptionData(scene));

        _dropdown.AddOptions(_dropOptionDatas);
        
        // Names are sorted with the default string comparer before filling both the dropdown and
        // _itemIds, keeping both in the same order.
        List<string> res = Definitions.GetAllGameitemsNames().ToList();
        res.Sort();
        _itemsDropdown.options = new List<Dropdown.OptionData>();
        _itemIds = new List<string>();
        foreach (var id in res)
        {
            _itemsDropdown.options.Add(new Dropdown.OptionData(id));
            _itemIds.Add(id);
        }

        List<QuestConfig> quests = Definitions.GetAll<QuestConfig>();
        _questsDropdown.options = new List<Dropdown.OptionData>();
        _questsIDs = new List<string>();
        foreach (var quest in quests)
        {
            _questsIDs.Add(quest.Id);
        }
        // Sorting happens before the options are built so the dropdown order and _questsIDs order
        // are identical.
        _questsIDs.Sort();
        foreach (var questId in _questsIDs)
        {
            _questsDropdown.options.Add(new Dropdown.OptionData(questId));
        }
        // RemoveAllListeners drops listeners added at runtime before adding the handler, so
        // running this setup again does not attach it twice.
        _takeQuest.onClick.RemoveAllListeners();
        _takeQuest.onClick.AddListener(TakeQuest);

        List<SpecialOfferConfig> specialOffers = Definitions.GetAll<SpecialOfferConfig>();
        _specialOffersDropdown.options = new List<Dropdown.OptionData>();
        _specialOffersIDs = new List<string>();
        foreach (var special in specialOffers)
        {
            _specialOffersIDs.Add(special.Id);
        }
        _specialOffersIDs.Sort();
        foreach(var specialId in _specialOffersIDs)
        {
            _specialOffersDropdown.options.Add(new Dropdown.OptionData(specialId));
        }
        _startOfferBtn.onClick.RemoveAllListeners();
        _startOfferBtn.onClick.AddListener(StartOffer);
        _stopeOfferBtn.onClick.RemoveAllListeners();
        _stopeOfferBtn.onClick.AddListener(StopeOffer);
        
        List<RandomIslandConfig> randomIslands = Definitions.GetAll<RandomIslandConfig>();
        _eventIslandsDropdown.options = new List<Dropdown.OptionData>();
        _eventIslandsIDs = new List<string>();
        foreach(var randomIsland in randomIslands)
        {
            // The island name, not a separate ID, is what the dropdown shows and what
            // ActivateEventIsland and DeactivateEventIsland pass on.
            _eventIslandsIDs.Add(randomIsland.IslandName);
        }
        _eventIslandsIDs.Sort();
        foreach(var islandId in _eventIslandsIDs)
        {
            _eventIslandsDropdown.options.Add(new Dropdown.OptionData(islandId));
        }
        _activateEventIslandBtn.onClick.RemoveAllListeners();
        _activateEventIslandBtn.onClick.AddListener(ActivateEventIsland);
        _deactivateEventIslandBtn.onClick.RemoveAllListeners();
        _deactivateEventIslandBtn.onClick.AddListener(DeactivateEventIsland);
        
        _speedUp.onClick.RemoveAllListeners();
        _speedUp.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EquipmentModule>().SetCheatingMovement();
        });
        
        
        _invisibleMode.onClick.RemoveAllListeners();
        _invisibleMode.onClick.AddListener(() =>
        {
            SetPlayerInvisible();
        });   
        _completeTrackedQuest.onClick.RemoveAllListeners();
        _completeTrackedQuest.onClick.AddListener(CompleteQuest);
        _doDamageButton.onClick.RemoveAllListeners();
        _doDamageButton.onClick.AddListener(() =>
        {
            // Damage goes through ProceedCrystalDamage with a fixed 10.
            DoDamage(10);
        });

        _healButton.onClick.RemoveAllListeners();
        _healButton.onClick.AddListener(() =>
        {
            // Healing reuses DoDamage with a negative amount, so ProceedCrystalDamage receives
            // -10.
            DoDamage(-10);
        });

        _addThirstButton.onClick.RemoveAllListeners();
        _addThirstButton.onClick.AddListener(() =>
        {
            Thirst(10);
        });

        _removeThirstButton.onClick.RemoveAllListeners();
        _removeThirstButton.onClick.AddListener(() =>
        {
            Thirst(-10);
        });

        _hungerAddButton.onClick.RemoveAllListeners();
        _hungerAddButton.onClick.AddListener(() =>
        {
            Hunger(10);
        });

        _hungerRemoveButton.onClick.RemoveAllListeners();
        _hungerRemoveButton.onClick.AddListener(() =>
        {
            Hunger(-10);
        });

        _addEnergyButton.onClick.RemoveAllListeners();
        _addEnergyButton.onClick.AddListener(() =>
        {
            // Energy changes go through BuyEnergy with plus or minus 10.
            Energy(10);
        });
        
        _removeEnergyButton.onClick.RemoveAllListeners();
        _removeEnergyButton.onClick.AddListener(() =>
        {
            Energy(-10);
        });
        
        _loadSceneButton.onClick.RemoveAllListeners();
        _loadSceneButton.onClick.AddListener(LoadScene);
        
        _addExpButton.onClick.RemoveAllListeners();
		_addExpButton.onClick.AddListener(() =>
		{
		    // Each click adds a flat 100 experience.
		    AddExp(100);
		});

        _addLevelButton.onClick.RemoveAllListeners();
        _addLevelButton.onClick.AddListener(AddLevel);

        _add10.onClick.RemoveAllListeners();
        // These three buttons add 1, 10 and 20 of the selected item respectively, as passed to
        // AddItems.
        _add10.onClick.AddListener(() => { AddItems(1); });
        _add20.onClick.RemoveAllListeners();
        _add20.onClick.AddListener(() => { AddItems(10); });
        _add100.onClick.RemoveAllListeners();
        _add100.onClick.AddListener(() => { AddItems(20); });
        _addItemsToMailbox.onClick.RemoveAllListeners();
        _addItemsToMailbox.onClick.AddListener(AddItemsToMailbox);

        _deleteSaveButton.onClick.RemoveAllListeners();
        _deleteSaveButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.DeleteSave();
        });

        _skipTutorButton.onClick.RemoveAllListeners();
        _skipTutorButton.onClick.AddListener(() =>
        {
            // Completes the tutorial in the scene's TutorialManager when one exists, and always
            // sets the TutorialModule step, so the module is updated even with no manager present.
            TutorialManager tutorialManager = FindObjectOfType<TutorialManager>();
            if (tutorialManager != null)
            {
                tutorialManager.ChangeStep(TutorialStep.Completed);
            }

            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<TutorialModule>()
                .SetStep(TutorialStep.Completed);
        });

        _addCoinsButton.onClick.RemoveAllListeners();
        _addCoinsButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MoneyModule>().AddMoney(1);
        });

        _removeCoinsButton.onClick.RemoveAllListeners();
        _removeCoinsButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MoneyModule>().SpendMoney(1);
        });

        _addBlackCoinsButton.onClick.RemoveAllListeners();
        _addBlackCoinsButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<BlackMarkModule>().AddMark(1);
        });
        
        _removeBlackCoinsButton.onClick.RemoveAllListeners();
        _removeBlackCoinsButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<BlackMarkModule>().SpendMarks(1);
        });

        _clearCoins.onClick.RemoveAllListeners();
        _clearCoins.onClick.AddListener(() =>
        {
            // Clears both currencies by spending each module's current amount; the money amount is
            // cast to uint for SpendMoney.
            var blackMarkModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<BlackMarkModule>();
            blackMarkModule.SpendMarks(blackMarkModule.GetMarksAmount());
            var moneyModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MoneyModule>();
            moneyModule.SpendMoney((uint)moneyModule.GetMoneyAmount());
        });
    }

    /// <summary>
    /// Looks the module up on every call; callers check the result for null before using it.
    /// </summary>
    private PlayerStatsModule GetSharedLogicPlayerStats()
    {
        return SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<PlayerStatsModule>();
    }
    
    private void SetPlayerInvisible()
    {
    }
    
    private void DoDamage(int damage)
    {
        // Logs and returns when no PlayerStatsModule is available; otherwise a second lookup
        // supplies the module that takes the damage.
        if (GetSharedLogicPlayerStats() == null)
        {
            Debug.LogError("CANT FIND PLAYER ON SCENE");
            return;
        }

        GetSharedLogicPlayerStats().ProceedCrystalDamage(damage);
    }
    
    private void Thirst(int thirst)
    {
        if (GetSharedLogicPlayerStats() == null)
        {
            Debug.LogError("CANT FIND PLAYER ON SCENE");
            return;
        }

        GetSharedLogicPlayerStats().AddThirst(thirst);
    }
    
    private void Hunger(int hunger)
    {
        if (GetSharedLogicPlayerStats() == null)
        {
            Debug.LogError("CANT FIND PLAYER ON SCENE");
            return;
        }

        GetSharedLogicPlayerStats().AddHunger(hunger);
    }

    /// <summary>
    /// For every QuestRequiresConfig whose QuestId matches, the string type and compare fields are
    /// parsed into enums and the requirement is forced through SetRequiresStats. Enum.Parse throws
    /// on a name that is not an enum member, which stops the loop for any remaining requirements.
    /// </summary>
    private void TakeQuestLogic(string questId)
    {
        List<QuestRequiresConfig> questConfigs = Definitions.GetAll<QuestRequiresConfig>();
        var result = questConfigs.Where((x) => x.QuestId == questId);
        foreach (var quest in result)
        {
            // Config stores enum names as strings, so Enum.Parse maps them back; a misspelled
            // value raises an ArgumentException here.
            ActionType conditionType = (ActionType) Enum.Parse(typeof(ActionType), quest.QuestRequiresType);
            CompareType compareType = (CompareType) Enum.Parse(typeof(CompareType), quest.CompareType);
            SetRequiresStats(conditionType, compareType, quest.Requirement);
        }
    }

    /// <summary>
    /// For each QuestConditionsConfig matching the quest, stores a statistic of the config's
    /// Counter under its parsed ActionType for every listed item ID.
    /// </summary>
    private void Complete(string questId)
    {
        List<QuestConditionsConfig> questConfigs = Definitions.GetAll<QuestConditionsConfig>();
        var statisticModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<StatisticModule>();
        var result = questConfigs.Where((x) => x.QuestId == questId);
        foreach (var quest in result)
        {
            ActionType actionType = (ActionType) Enum.Parse(typeof(ActionType), quest.ActionType);
            foreach (var id in quest.ItemIds)
            {
                statisticModule.StoreStatitic(actionType, id, quest.Counter);
            }
        }
    }
    
    /// <summary>
    /// Forces one quest requirement. Energy is first drained by 100 and then refilled to a value
    /// chosen from the comparison. Level adds a fixed 1,000,000 experience regardless of the
    /// counter. QuestComplete treats the counter as a quest ID and marks its reward as taken. Any
    /// other type throws.
    /// </summary>
    private void SetRequiresStats(ActionType conditionType, CompareType compareType, string counter)
    {
        switch (conditionType)
        {
            case ActionType.PlayerEnergy:
                var energyModule =
                    SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>();
                //Condition is not satisfied, set it instantly
                energyModule.SpendEnergy(100);
                // With counter "5": Less and NotEqual add 4, LessEqual, Equal and GreaterEqual add
                // 5, Greater adds 6. Any other CompareType adds nothing after the drain.
                switch (compareType)
                {
                    case CompareType.Less:
                    case CompareType.NotEqual:
                        energyModule.AddEnergyReward(int.Parse(counter) - 1);
                        break;
                    case CompareType.LessEqual:
                    case CompareType.Equal:
                    case CompareType.GreaterEqual:
                        energyModule.AddEnergyReward(int.Parse(counter));
                        break;
                    case CompareType.Greater:
                        energyModule.AddEnergyReward(int.Parse(counter) + 1);
                        break;
                }
                break;
            case ActionType.PlayerLevel:
                var expModule =
                    SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>();
                // The counter is ignored for level requirements; the large amount is added in one
                // call.
                expModule.AddExp(1000000);
                break;
            case ActionType.QuestComplete:
                // Here the counter string is passed as the quest key whose IsRewardTaken flag is
                // set to true.
                SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<QuestModule>()
                    .SetQuestState(QuestModule.QuestParameterType.IsRewardTaken, counter, true);
                break;
            default:
                // Reached for any ActionType other than energy, level or quest completion, ending
                // TakeQuestLogic's loop with this exception.
                throw new Exception("Condition Type is not valid!");
        }
    }

    private void Energy(int energy)
    {
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>().BuyEnergy(energy);
    }
    
    private void LoadScene()
    {
        // The selected index maps directly into _sceneNames because the options were built from it
        // in order.
        SceneLoader.Load(_sceneNames[_dropdown.value]);
    }
    
    private void AddItems(int counter)
    {
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<PlayerInventoryModule>().Add(_itemIds[_itemsDropdown.value],
            counter, 0, 1f);
    }

    private void AddItemsToMailbox()
    {
        // int.Parse throws on empty or non-numeric input, which ends the handler before anything
        // is mailed.
        int count = int.Parse(_addItemsInputField.text);
        // Item IDs containing "lootbox" are mailed as lootboxes with true and -1L; all other items
        // go through AddItem with false and the other fixed literal.
        if (_itemIds[_itemsDropdown.value].Contains("lootbox"))
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MailStorageModule>()
                .AddLootbox(_itemIds[_itemsDropdown.value], count, "Cheat", true, -1L);
        }
        else
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MailStorageModule>()
                .AddItem(_itemIds[_itemsDropdown.value], count, "Cheat", false, 2592000L);
        }
    }

    private void StartOffer()
    {
        string specialOfferID = _specialOffersIDs[_specialOffersDropdown.value];
        var specialOfferModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic
        .Get<SpecialOfferModule>();
        specialOfferModule.StartOffer(specialOfferID);
        // After the module starts the offer, a SpecialOfferManager in the scene, if found,
        // refreshes its offers.
        SpecialOfferManager specialOfferManager = FindObjectOfType<SpecialOfferManager>();
        if (specialOfferManager != null)
            specialOfferManager.SetSpecialOffers();

    }

    private void StopeOffer()
    {
        string specialOfferID = _specialOffersIDs[_specialOffersDropdown.value];
        var specialOfferModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic
            .Get<SpecialOfferModule>();
        specialOfferModule.StopOffer(specialOfferID);
    }

    private void ActivateEventIsland()
    {
        // The selected name is matched against the configs to get that island's LifeTime; First
        // throws if no config carries the name.
        string IslandName = _eventIslandsIDs[_eventIslandsDropdown.value];
        List<RandomIslandConfig> randomIslands = Definitions.GetAll<RandomIslandConfig>();
        var randomIsland = randomIslands.First(x => x.IslandName == IslandName);
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic
            .Get<RandomIslandsGeneratorModule>().StartRandomIsland(IslandName, randomIsland.LifeTime, 0);
        // CheckAllIslands runs after StartRandomIsland, with the new island already started.
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic
            .Get<RandomIslandsGeneratorModule>().CheckAllIslands();
    }

    private void DeactivateEventIsland()
    {
        string IslandName = _eventIslandsIDs[_eventIslandsDropdown.value];
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic
            .Get<RandomIslandsGeneratorModule>().DeactivateRandomIsland(IslandName);
    }
    
    private void TakeQuest()
    {
        TakeQuestLogic(_questsIDs[_questsDropdown.value]);
    }

    private void CompleteQuest()
    {
        // Completes whichever quest the QuestModule currently tracks, not the one selected in
        // _questsDropdown.
        Complete(SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<QuestModule>().GetTrackedQuest().QuestId);
    }
    
    private void AddExp(int counter)
    {
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().AddExp(counter);
    }
	
	private void AddLevel()
    {
        var xpModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>();
        // Adds the gap between ExpToNextLvl and the current XP; with ExpToNextLvl 500 and XP 320
        // it adds 180.
        xpModule.AddExp(xpModule.ExpToNextLvl() - (int)xpModule.GetXP());
    }

    private void Update()
    {
        // Shows the shared date and time in the full "F" pattern, then on a new line the server
        // time difference divided by 1000.
        _timeDataText.text = SharedTime.GetDateTime().ToString("F") + Environment.NewLine + SharedTime.GetDiffWithServer / 1000;
    }
}

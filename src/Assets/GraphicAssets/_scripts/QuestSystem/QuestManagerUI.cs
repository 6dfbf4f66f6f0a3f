/*
 * Drives the quest panel: it rebuilds one QuestItem per active quest from QuestModule, keeps one
 * item selected, and rewires the shared track and collect-reward buttons to that selection. Start
 * waits a frame, fetches the module and runs Configure; after that, each OnEnable rebuilds the
 * list again. The quest/daily toggles only switch which container is shown, and Update drives the
 * daily reward badge every frame. Selection flows from ChooseQuest to UpdateButtons to
 * SetButtonsState, and tracking or reward collection writes to QuestModule before refreshing the
 * same path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestManagerUI : MonoBehaviour
{
    [SerializeField] private Transform _questListPanel;
    [SerializeField] private GameObject _noQuestPanel;
    [SerializeField] private GameObject _questListObject;
    /// <summary>
    /// Maps each quest to its list item; it is rebuilt from scratch by every Configure, so it is
    /// only filled after the first one.
    /// </summary>
    [SerializeField] private Dictionary<QuestModule.Quest, QuestItem> _allQuestsList;
    [SerializeField] private QuestInfoIU _questInfo;

    [SerializeField] private Button _trackButton;
    [SerializeField] private TextMeshProUGUI _trackButtonText;
    [SerializeField] private Button _collectRewardButton;
    [SerializeField] private Button _exitButton;

    private QuestModule _questModule;
    /// <summary>
    /// The selected quest, which the track button acts on through SetChosenQuestTracked.
    /// </summary>
    private QuestModule.Quest _currentQuest;

    private bool _initialized;

    private QuestDailyState _questDailyState;
    [SerializeField] private Button _questToggleButton;
    [SerializeField] private Image _questToggleInActive;
    [SerializeField] private GameObject _questContainer;

    [SerializeField] private Button _dailyToggleButton;
    [SerializeField] private Image _dailyToggleInActive;
    [SerializeField] private GameObject _dailyContainer;
    [SerializeField] private GameObject _dailyRewardNotifObject;

    private void Awake()
    {
        // _questDailyState starts at none, so this first call passes the same-state check and sets
        // up both toggles and containers.
        SetState(QuestDailyState.quest);
        _questToggleButton.onClick.RemoveAllListeners();
        _questToggleButton.onClick.AddListener(()=>SetState(QuestDailyState.quest));
        _dailyToggleButton.onClick.RemoveAllListeners();
        _dailyToggleButton.onClick.AddListener(()=>SetState(QuestDailyState.daily));
    }

    private void SetState(QuestDailyState newState)
    {
        if(_questDailyState == newState)
            return;

        switch (newState)
        {
            case QuestDailyState.daily:
                _questToggleInActive.enabled = true;
                _questContainer.gameObject.SetActive(false);
                _dailyToggleInActive.enabled = false;
                _dailyContainer.gameObject.SetActive(true);
                break;
            case QuestDailyState.quest:
                _questToggleInActive.enabled = false;
                _questContainer.gameObject.SetActive(true);
                _dailyToggleInActive.enabled = true;
                _dailyContainer.gameObject.SetActive(false);
                break;
            default:
                throw new System.NotImplementedException(newState.ToString());
        }
    }

    private void OnEnable()
    {
        // Before Start has fetched the module, Configure would have no QuestModule to read, so the
        // first build is left to Start.
        if (!_initialized)
            return;
        
        Configure();
    }

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        _questModule = UnitySharedLogic.Instance.SharedLogic.Get<QuestModule>();

        _exitButton.onClick.RemoveAllListeners();
        _exitButton.onClick.AddListener(()=>gameObject.SetActive(false));
        _exitButton.onClick.AddListener(PlayGUISound);
        
        Configure();
    }

    private void Configure()
    {
        _allQuestsList = new Dictionary<QuestModule.Quest, QuestItem>();

        // Destroy is deferred to the end of the frame, so childCount stays the same during this
        // loop and every old item is removed.
        for (int i = 0; i < _questListPanel.transform.childCount; i++)
        {
            Destroy(_questListPanel.GetChild(i).gameObject);
        }

        foreach (var quest in _questModule.GetActiveQuests())
        {
            var questItemGO = Instantiate(_questListObject, _questListPanel.transform, false);
            // The IsSeen state is inverted here, so the notification badge shows for quests not
            // yet seen.
            bool isSeen = !_questModule.GetQuestState(QuestModule.QuestParameterType.IsSeen, quest.QuestId);
            QuestItem itemData = questItemGO.GetComponent<QuestItem>();
            itemData.SetQuest(quest.QuestIconName, quest.QuestKeyName,
                isSeen,
                new System.Action[] { () => _questInfo.SetQuestInfo(quest), () => { ChooseQuest(quest); } });

            itemData.SetTrackedHighlight(_questModule.GetQuestState(QuestModule.QuestParameterType.IsTracked, quest.QuestId));
            itemData.SetQuestCompleted(_questModule.CheckQuestCompleted(quest));
            // A quest already in the map keeps its first item; later duplicates are instantiated
            // but not stored.
            if (_allQuestsList.ContainsKey(quest)) continue;

            _allQuestsList.Add(quest, questItemGO.GetComponent<QuestItem>());
        }
        
        _noQuestPanel.SetActive(_allQuestsList.Count == 0);
        // With no quests nothing can be selected, so the info panel and both action buttons are
        // hidden and ChooseQuest is not reached.
        if (_allQuestsList.Count == 0)
        {
            _questInfo.DisableInfoPanel();
            _trackButton.gameObject.SetActive(false);
            _collectRewardButton.gameObject.SetActive(false);
            _initialized = true;
            return;
        }

        _initialized = true;
        // Selection starts at the tracked quest if the module reports one, and otherwise at the
        // first entry of the map.
        var firstQuest = _questModule.GetTrackedQuest() == null ?
            _allQuestsList.First().Key : _questModule.GetTrackedQuest();
        ChooseQuest(firstQuest);
    }

    private void SetChosenQuestTracked(bool state)
    {
        if (_allQuestsList.Count <= 0)
            return;

        // Clearing every item first leaves at most one item showing the tracked mark.
        foreach (var questItem in _allQuestsList)
        {
            questItem.Value.SetTrackedHighlight(false);
        }

        _questModule.SetQuestState(QuestModule.QuestParameterType.IsTracked, _currentQuest.QuestId, state);
        // Throws if _currentQuest is not a key in the map, so this relies on ChooseQuest having
        // run after the latest Configure.
        _allQuestsList[_currentQuest].SetTrackedHighlight(state);

        UpdateButtons(_currentQuest);
    }

    private void ChooseQuest(QuestModule.Quest quest)
    {
        foreach (var questItem in _allQuestsList)
        {
            questItem.Value.HighlighQuest(false);
        }

        // Example: an unseen quest gets IsSeen set to true here, so the read below returns true
        // and its badge is turned off.
        if (!_questModule.GetQuestState(QuestModule.QuestParameterType.IsSeen, quest.QuestId))
            _questModule.SetQuestState(QuestModule.QuestParameterType.IsSeen, quest.QuestId, true);

        _currentQuest = quest;
        _questInfo.SetQuestInfo(quest);
        _allQuestsList[quest].HighlighQuest(true);
        _allQuestsList[quest].SetNotificationQuest(!_questModule.GetQuestState(QuestModule.QuestParameterType.IsSeen, quest.QuestId));
        
        UpdateButtons(quest);
    }

    private void UpdateButtons(QuestModule.Quest quest)
    {
        // The reward listener is replaced only for completed quests; otherwise it is left as is
        // and the button is hidden by SetButtonsState.
        if (_questModule.GetQuestState(QuestModule.QuestParameterType.IsCompleted, quest.QuestId))
        {
            _collectRewardButton.onClick.RemoveAllListeners();
            _collectRewardButton.onClick.AddListener(() => CollectReward(quest));
            _collectRewardButton.onClick.AddListener(PlayGUISound);
        }

        if (!_questModule.GetQuestState(QuestModule.QuestParameterType.IsTracked, quest.QuestId))
        {
            // The label first holds the key, which CacheKey stores before Localize replaces it
            // with the translated text.
            _trackButtonText.text = "track_quest";
            _trackButtonText.GetComponent<Localization.LocalizedLabel>().CacheKey();
            _trackButtonText.GetComponent<Localization.LocalizedLabel>().Localize();
            _trackButton.onClick.RemoveAllListeners();
            // The button sets the opposite of the current tracked state, so each click flips it
            // and UpdateButtons swaps the label.
            _trackButton.onClick.AddListener(() => SetChosenQuestTracked(true));
            _trackButton.onClick.AddListener(PlayGUISound);     
        }
        else
        {
            _trackButtonText.text = "stop_track_quest";
            _trackButtonText.GetComponent<Localization.LocalizedLabel>().CacheKey();
            _trackButtonText.GetComponent<Localization.LocalizedLabel>().Localize();
            _trackButton.onClick.RemoveAllListeners();
            _trackButton.onClick.AddListener(() => SetChosenQuestTracked(false));
            _trackButton.onClick.AddListener(PlayGUISound);     
        }

        SetButtonsState(_questModule.GetQuestState(QuestModule.QuestParameterType.IsCompleted, quest.QuestId));
    }

    /// <summary>
    /// Hide unused button
    /// </summary>
    private void SetButtonsState(bool isCompleted)
    {
        // Completed quests show only the collect button, and the rest show only the track button.
        _collectRewardButton.gameObject.SetActive(isCompleted);
        _trackButton.gameObject.SetActive(!isCompleted);
    }

    private void CollectReward(QuestModule.Quest quest)
    {
        UnitySharedLogic.Instance.SharedLogic.Get<QuestModule>().CollectReward(quest.QuestId);

        // Configure rebuilds the list and reselects the tracked or first quest, so the tracking
        // below applies to that quest; with an empty list SetChosenQuestTracked returns early.
        Configure();
        SetChosenQuestTracked(true);
    }

    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }

    private enum QuestDailyState
    {
        none,
        quest,
        daily
    }

    private void Update()
    {
        // Checked every frame: the daily reward badge shows only while TimeToNextReward returns 0.
        _dailyRewardNotifObject.gameObject.SetActive(UnitySharedLogic.Instance.SharedLogic.Get<DailyRewardsModule>().TimeToNextReward() == 0);
    }
}

/*
 * Keeps a collapsible HUD panel in step with the tracked quest. It builds one QuestConditionHUD
 * row per condition and refreshes the rows on statistic changes and on quest parameter events.
 * ShowQuest and HideQuest swap the toggle button's listeners, so each click does the opposite
 * action. Update also shows queued mentor dialogue one line at a time and hides the dialog during
 * danger or death. It re-checks completion about every ten seconds and, while nothing is tracked,
 * tries every two seconds to track an active quest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.src;
using Core.Character.AI;
using Core.Settings;
using Core.Stats;
using DarkTonic.MasterAudio;
using SimpleUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ActionType = SharedLogic.ConcreteSharedLogic.src.Modules.ActionType;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;

public class HUDQuestManager : PopUp
{
    [SerializeField] private Button _openCloseButton;
	
    [SerializeField] private GameObject QuestPanel;
    [SerializeField] private Image _openCloseImage;
    [SerializeField] private TextMeshProUGUI _questName;
    [SerializeField] private TextMeshProUGUI _takeRewardQuestName;

    [SerializeField] private Transform _conditionPanel;
    [SerializeField] private GameObject _conditionObject;

    [SerializeField] private List<QuestConditionHUD> _hudConditions;
    [SerializeField] private GameObject _questConditionParent;
    [SerializeField] private QuestCompletedUI _questCompletedUI;

    /// <summary>
    /// Dialogue localization keys, oldest first; UpdateTrackedQuest appends to the list, and Update
    /// shows and removes the head.
    /// </summary>
    private List<string> _messageQueue = new List<string>();
    
    private ConcreteSharedLogic.Modules.QuestModule _questModule;
    /// <summary>
    /// Starts at 2 so the first untracked frame already passes the check in Update instead of
    /// waiting two seconds.
    /// </summary>
    private float _timer = 2;
    /// <summary>
    /// Seconds since the last periodic completion check; with _canShowEffect it limits the
    /// completed effect to roughly one play per ten seconds.
    /// </summary>
    private float _showEffectTimer;
    private bool _canShowEffect;

    private void OnEnable()
    {
        // OnEnable runs before Start, so the module is cached here for StartCheckTrackedQuest and
        // Update.
        _questModule = UnitySharedLogic.Instance.SharedLogic.Get<ConcreteSharedLogic.Modules.QuestModule>();
        UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>().onStatsChanged += UpdateQuestConditions;
        UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<ConcreteSharedLogic.Modules.ParameterQuestUpdatedEvent>(TrackedQuestUpdatedHandler);
        
        SettingsController.onSettingsUpdated += SetQuestInfo;
        
        StartCheckTrackedQuest();
    }

    protected override void Start()
    {
        base.Start();
        
        _openCloseButton.onClick.RemoveAllListeners();
        _openCloseButton.onClick.AddListener(ShowQuest);
        _openCloseButton.onClick.AddListener(PlayGUISound);
        
        StartCheckTrackedQuest();
    }

    /// <summary>
    /// With no tracked quest the panel is deactivated and collapsed; otherwise ShowQuest fills and
    /// opens it.
    /// </summary>
    void StartCheckTrackedQuest()
    {
        var quest = _questModule.GetTrackedQuest();
        if (quest == null)
        {
            QuestPanel.SetActive(false);
            HideQuest();
        }
        else
            ShowQuest();
        
    }

    private void OnDisable()
    {
        SettingsController.onSettingsUpdated -= SetQuestInfo;
        
        // The shared logic singleton may be gone or uninitialized during teardown, so
        // unsubscribing is skipped then.
        if (UnitySharedLogic.HasInstance && UnitySharedLogic.Instance.IsInitialized)
        {
            UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>().onStatsChanged -= UpdateQuestConditions;

            if (_questModule != null)
            {
                UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<ConcreteSharedLogic.Modules.ParameterQuestUpdatedEvent>(TrackedQuestUpdatedHandler);
            }
        }

        if (SharedLogicPlayerStats.PlayerStats != null)
        {
            SharedLogicPlayerStats.PlayerStats.OnDie.RemoveListener(HideDialog);
        }
        HideDialog();
    }

    private void Update()
    {
        base.Update();

        // The next queued key is shown only once the previous Dialog instance is gone; with two
        // keys queued, the second waits until Dialog.Instance is null again.
        if (_messageQueue.Count > 0)
        {
            if (Dialog.Instance == null)
            {
                var ghost = Resources.Load<Sprite>("Tutorial/amulet");
                Dialog.Show(
                            GameLocalization.Localize("tutorial_mentor_name2"),
                            GameLocalization.Localize(_messageQueue[0]),
                            ghost,
                            null);
                _messageQueue.RemoveAt(0);
            }
        }

        // Recomputed every frame: the dialog is made active, then hidden if any listed enemy is
        // aggressive or the player is dead or has no stats, so it returns by itself once none of
        // these hold.
        if (Dialog.Instance != null)
        {
            if (!Dialog.Instance.gameObject.activeSelf)
                Dialog.Instance.gameObject.SetActive(true);
            var isAgressive = false;
            for (var i = 0; i < HumanoidInput.HumanoidEnemyList.Count; i++)
            {
                if (HumanoidInput.HumanoidEnemyList[i].IsAgressive)
                {
                    if (Dialog.Instance.gameObject.activeSelf)
                        Dialog.Instance.gameObject.SetActive(false);
                    isAgressive = true;
                    break;
                }
            }

            if (!isAgressive)
            {
                for (var i = 0; i < UnSafetyInput.UnSafetyEnemyList.Count; i++)
                {
                    if (UnSafetyInput.UnSafetyEnemyList[i].IsAgressive)
                    {
                        if (Dialog.Instance.gameObject.activeSelf)
                            Dialog.Instance.gameObject.SetActive(false);
                        break;
                    }
                }
            }

            if (SharedLogicPlayerStats.PlayerStats != null && SharedLogicPlayerStats.PlayerStats.IsDied())
            {
                if (Dialog.Instance.gameObject.activeSelf)
                    Dialog.Instance.gameObject.SetActive(false);
            }
            else if (SharedLogicPlayerStats.PlayerStats == null && Dialog.Instance.gameObject.activeSelf)
                Dialog.Instance.gameObject.SetActive(false);
        }

        
        // Re-arms the effect and re-checks completion every ten seconds, so a quest that stays
        // completed replays its completion effect about that often.
        _showEffectTimer += Time.deltaTime;
        if (_showEffectTimer > 10f)
        {
            _canShowEffect = true;
            CheckIsCompleted();

            
            _showEffectTimer = 0f;
        }

        // The quest-taking timer advances only while nothing is tracked.
        if (_questModule.GetTrackedQuest() != null)
            return;
        
        _timer += Time.deltaTime;
        if (_timer > 2)
        {
            TakeNewQuest();
            _timer = 0;
        }  
        
    }

    private void HideDialog()
    {
        if (Dialog.Instance != null)
        {
            if (Dialog.Instance.gameObject.activeSelf)
                Dialog.Instance.gameObject.SetActive(false);
        }  
    }
    
    /// <summary>
    /// Tracks the first active quest that is not seen-but-unfinished, that is, one that is unseen,
    /// completed or already rewarded. With A seen and not completed and B unseen, A is skipped and
    /// B becomes tracked; at most one quest is marked per call.
    /// </summary>
    private void TakeNewQuest()
    {
        if (_questModule.GetTrackedQuest() == null)
        {
            if (_questModule.GetActiveQuests().Count > 0)
            {
                foreach (var quest in _questModule.GetActiveQuests())
                {
                    if (_questModule.GetQuestState(ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsSeen,quest.QuestId) && !_questModule.GetQuestState(ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsCompleted,quest.QuestId) && !_questModule.GetQuestState(ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsRewardTaken,quest.QuestId))
                    {
                        continue;
                    }
                    _questModule.SetQuestState(ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsTracked,quest.QuestId,true);
                    return;
                }
                
            }
            
        }
    }

    /// <summary>
    /// Rewires the button to ShowQuest, mirrors the arrow with a scale of -1 and closes the window;
    /// QuestPanel stays active unless the caller deactivates it.
    /// </summary>
    private void HideQuest()
    {
        _openCloseButton.onClick.RemoveAllListeners();
        _openCloseButton.onClick.AddListener(ShowQuest);
        _openCloseButton.onClick.AddListener(PlayGUISound);
        
        _openCloseImage.rectTransform.localScale = -Vector3.one;
        DisableWindow();
    }

    private void ShowQuest()
    {
        SetQuestInfo();
        
        _openCloseButton.onClick.RemoveAllListeners();
        _openCloseButton.onClick.AddListener(HideQuest);
        _openCloseButton.onClick.AddListener(PlayGUISound);
        
        _openCloseImage.rectTransform.localScale = Vector3.one;
        
        QuestPanel.SetActive(true);
        ShowWindow();
    }

    /// <summary>
    /// Both name labels share one localized key; the rows and the completed view are rebuilt too,
    /// and settings updates re-run this method.
    /// </summary>
    private void SetQuestInfo()
    {
        var quest = _questModule.GetTrackedQuest();
        if (quest == null)
        {
            return;
        }
        _questName.text = GameLocalization.Localize(quest.QuestKeyName);
        _takeRewardQuestName.text = _questName.text;

        SetQuestCondition(quest);
        CheckIsCompleted();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the child count stays fixed in this loop
    /// and the new rows sit after the old ones until those vanish.
    /// </summary>
    private void SetQuestCondition(ConcreteSharedLogic.Modules.QuestModule.Quest quest)
    {
        for (var i = 0; i < _conditionPanel.childCount; i++)
        {
            Destroy(_conditionPanel.GetChild(i).gameObject);
        }

        var trList = new List<Transform>();
        _hudConditions = new List<QuestConditionHUD>();
        foreach (var cond in quest.QuestConditions)
        {
            var cObj = Instantiate(_conditionObject, _conditionPanel, false);
            int count = 0;
            // Progress is the summed statistic count of the condition's item ids minus the counter
            // stored at quest start: counts 7 and 5 with start 10 and target 3 give 2, not yet
            // reached.
            foreach (var item in cond.Value.ItemIds)
            {
                count += UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>().GetStatisticCount(cond.Value.Type, item);
            }
            var counterStart = UnitySharedLogic.Instance.SharedLogic.Get<ConcreteSharedLogic.Modules.QuestModule>().GetQuestStartCounters(quest.QuestId, cond.Key);
            var qHud = cObj.GetComponent<QuestConditionHUD>();
            qHud.ConditionId = cond.Key;
            qHud.SetCondition(count - counterStart, cond.Value.Counter, cond.Value);
            if ((count - counterStart) >= cond.Value.Counter)
            {
                trList.Add(cObj.transform);
            }
            
            _hudConditions.Add(cObj.GetComponent<QuestConditionHUD>());
        }

        // Reached rows move to the end, so unfinished conditions come first in their original
        // order.
        foreach (var tr in trList)
        {
            tr.SetAsLastSibling();
        }

    }
    
    /// <summary>
    /// Updates the rows in place, returning early once completed because CheckIsCompleted has
    /// already switched views; startEffect is true for rows at or above target so each can play its
    /// fill.
    /// </summary>
    private void UpdateQuestConditions()
    {
        var quest = _questModule.GetTrackedQuest();

        if (quest == null)
            return;

        if (CheckIsCompleted())
        {
            return;
        }     
           
        foreach (var cond in quest.QuestConditions)
        {
            int count = 0;
            foreach (var item in cond.Value.ItemIds)
            {
                count += UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>().GetStatisticCount(cond.Value.Type, item);
            }
            var counterStart = UnitySharedLogic.Instance.SharedLogic.Get<ConcreteSharedLogic.Modules.QuestModule>().GetQuestStartCounters(quest.QuestId, cond.Key);
            // First throws when no row has this id, so the rows must come from SetQuestCondition
            // for the same tracked quest.
            var simpleHudCond = _hudConditions.First(x=>x.ConditionId == cond.Key);
            simpleHudCond.SetCondition(count - counterStart, cond.Value.Counter, cond.Value,(count-counterStart)>=cond.Value.Counter);
        }
    }
    
    private void TrackedQuestUpdatedHandler(ConcreteSharedLogic.Modules.ParameterQuestUpdatedEvent eventData)
    {
        UpdateTrackedQuest(eventData.QuestParameterType, eventData.QuestID, eventData.StateValue);
    }
    
    /// <summary>
    /// Only IsTracked reads value, opening or collapsing the panel to match. IsTaken and
    /// IsRewardTaken queue the quest's start or end dialogue for Update; IsRewardTaken also closes
    /// the panel when that quest is tracked.
    /// </summary>
    private void UpdateTrackedQuest(ConcreteSharedLogic.Modules.QuestModule.QuestParameterType type, string questId, bool value)
    {
        switch (type)
        {
            case ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsTaken:
            {
                foreach (var t in _questModule.GetQuestByID(questId).QuestDialogueStart)
                {
                    _messageQueue.Add(t);
                }

                break;
            }
            
            case ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsRewardTaken:
            {
                if (_questModule.GetTrackedQuest()!=null)
                {
                    if (_questModule.GetTrackedQuest().QuestId == questId)
                    {
                        HideQuest();
                        QuestPanel.SetActive(false);
                        
                    }
                }

                foreach (var t in _questModule.GetQuestByID(questId).QuestDialogueEnd)
                {
                    _messageQueue.Add(t);
                }

                break;
            }
            
            case ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsTracked:
            {
                if (value)
                {
                    ShowQuest();
                }
                else
                {
                    HideQuest();
                }
                
                QuestPanel.SetActive(value);
               

                break;
            }

            case ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsCompleted:
                break;
        }
    }
    
    
    /// <summary>
    /// Has the module re-evaluate the tracked quest, then reads IsCompleted. Completed swaps the
    /// rows for the banner and plays the effect once while armed; not completed restores the rows
    /// and re-arms the effect so the next completion plays it at once. Returns false when nothing
    /// is tracked.
    /// </summary>
    private bool CheckIsCompleted()
    {
        var quest = _questModule.GetTrackedQuest();

        if (quest == null)
            return false;
        
        _questModule.CheckQuestCompleted(quest);

        if (_questModule.GetQuestState(ConcreteSharedLogic.Modules.QuestModule.QuestParameterType.IsCompleted,quest.QuestId))
        {
            _questCompletedUI.gameObject.SetActive(true);
            _questConditionParent.SetActive(false);
            ShowWindow();
            if (_canShowEffect)
            {
                _questCompletedUI.ShowEffect();
                _canShowEffect = false;
                _showEffectTimer = 0;
            }
            return true;
        }
        _questCompletedUI.gameObject.SetActive(false);
        _questConditionParent.SetActive(true);
        _canShowEffect = true;
        return false;
    }
    
    /// <summary>
    /// Ignores type and count; the rows refresh only when the changed item id belongs to a
    /// condition of the tracked quest.
    /// </summary>
    private void UpdateQuestConditions(ActionType type, string itemId, int count)
    {
        var quest = _questModule.GetTrackedQuest();

        if (quest == null)
            return;

        if (CheckIsCompleted())
            return;

        if (quest.QuestConditions.Any(x => x.Value.ItemIds.Contains(itemId)))
            UpdateQuestConditions();
    }

    /// <summary>
    /// Every rewiring of the button adds this as its second listener, so each click plays the
    /// sound.
    /// </summary>
    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }
}

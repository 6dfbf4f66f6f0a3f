/*
 * Fills a quest details panel for a given quest: icon, localized name and description, one
 * QuestConditionUI row per condition, and a row of reward entries. Condition progress is computed
 * as in the HUD, as the summed statistic counts minus the counter stored at quest start. The
 * number of visible rewards decides whether the reward panel is centred or anchored left.
 */
using System;
using ConcreteSharedLogic.src;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfoIU : MonoBehaviour
{
   [SerializeField] private Image _questInfoImage;
   [SerializeField] private TextMeshProUGUI _questName;
   [SerializeField] private TextMeshProUGUI _questDescription;
   [SerializeField] private GameObject _conditionObject;
   [SerializeField] private Transform _conditionPanel;
   [SerializeField] private GameObject _questRewardObj;
   [SerializeField] private Transform _questRewardPanel;
   [SerializeField] private GameObject _questInfoParentPanel;
   
   private RectTransform _questRewardPanelRect;
   
   private void Awake()
   {
      // Cached for UpdateQuestRewardPanelPivot, so Awake must run before the first SetQuestReward.
      _questRewardPanelRect = _questRewardPanel.GetComponent<RectTransform>();
   }

   public void SetQuestInfo(ConcreteSharedLogic.Modules.QuestModule.Quest quest)
   {
      _questInfoParentPanel.SetActive(true);
      _questInfoImage.sprite = ConcreteSharedLogic.src.Items.GameItem.LoadIcon(quest.QuestIconName);
      _questName.text = GameLocalization.Localize(quest.QuestKeyName);
      _questDescription.text = GameLocalization.Localize(quest.QuestDescriptionKey);
      SetQuestCondition(quest);
      SetQuestReward(quest);
   }
   
   public void DisableInfoPanel()
   {
      _questInfoParentPanel.SetActive(false);
   }

   /// <summary>
   /// Destroy is deferred to the end of the frame, so old rows remain children while new ones are
   /// appended after them.
   /// </summary>
   private void SetQuestCondition(ConcreteSharedLogic.Modules.QuestModule.Quest quest)
   {
      for (var i = 0; i < _conditionPanel.transform.childCount; i++)
      {
         Destroy(_conditionPanel.GetChild(i).gameObject);
      }

      foreach (var cond in quest.QuestConditions)
      {
         var cObj = Instantiate(_conditionObject, _conditionPanel.transform, false);
         var cond1 = cond;
         int count = 0;
         foreach (var item in cond.Value.ItemIds)
         {
             count += UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>().GetStatisticCount(cond1.Value.Type, item);
         }
         var counterStart = UnitySharedLogic.Instance.SharedLogic.Get<ConcreteSharedLogic.Modules.QuestModule>().GetQuestStartCounters(quest.QuestId, cond.Key);
         // With 12 items counted and a start counter of 10, the row shows 2 against the
         // condition's target.
         var trueCount = count - counterStart;
         cObj.GetComponent<QuestConditionUI>().SetCondition(trueCount,cond.Value );
      }

   }
   
   private void SetQuestReward(ConcreteSharedLogic.Modules.QuestModule.Quest quest)
   {
      for (var i = 0; i < _questRewardPanel.transform.childCount; i++)
      {
         Destroy(_questRewardPanel.GetChild(i).gameObject);
      }

      // Counts only entries that will be visible: experience and money when non-zero, plus one per
      // reward item. Experience 50, money 0 and four items give 5.
      var rewardsCount = 0;
      if(quest.QuestRewardExp != 0)
         rewardsCount++;
      if(quest.QuestRewardMoney != 0)
         rewardsCount++;
      
      // The experience and money entries are always created and only hidden when zero, so they
      // always take the first two child slots.
      var expReweard = Instantiate(_questRewardObj, _questRewardPanel.transform, false);
      expReweard.GetComponent<QuestRewardItem>().SetQuestReward(ConcreteSharedLogic.src.Items.GameItem.LoadIcon("exp_icon"), quest.QuestRewardExp);
      expReweard.SetActive(quest.QuestRewardExp != 0);

      var cashReweard = Instantiate(_questRewardObj, _questRewardPanel.transform, false);
      cashReweard.GetComponent<QuestRewardItem>().SetQuestReward(ConcreteSharedLogic.src.Items.GameItem.LoadIcon("coins_icon"), quest.QuestRewardMoney);
      cashReweard.SetActive(quest.QuestRewardMoney != 0);

      foreach (var r in quest.QuestRewardItem)
      {
         var reward = Instantiate(_questRewardObj, _questRewardPanel.transform, false);
         reward.GetComponent<QuestRewardItem>().SetQuestReward(ConcreteSharedLogic.src.Items.Definitions.Get<ConcreteSharedLogic.src.Items.GameItem>(r.Key).LoadIcon(), r.Value);
         reward.AddComponent<SimpleUI.HintShower.HintTouchHandler>().Setup(ConcreteSharedLogic.src.Items.Definitions.Get<ConcreteSharedLogic.src.Items.GameItem>(r.Key));
         rewardsCount++;
      }
      
      UpdateQuestRewardPanelPivot(rewardsCount);
   }

   /// <summary>
   /// More than five rewards puts the pivot at the left edge, otherwise at the centre, and the y
   /// pivot is kept; five rewards stay centred, six anchor left.
   /// </summary>
   private void UpdateQuestRewardPanelPivot(int rewardsCount)
   {
      var pivot = _questRewardPanelRect.pivot;
      pivot.x = rewardsCount > 5 ? 0f : 0.5f;
      _questRewardPanelRect.pivot = pivot;
   }
}

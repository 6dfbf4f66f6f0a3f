/*
 * Wires a button to either collect the tracked quest's reward or open the quest manager UI, and
 * plays a sound on every tap. Once a second it recounts a badge number: unseen active quests, plus
 * one when a daily reward is ready.
 */
using ConcreteSharedLogic.Modules;
using SimpleUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class QuestButton : MonoBehaviour
    {
        [SerializeField] private bool _takeRewardOnTap;
        [SerializeField] private TextMeshProUGUI _countOfNotif;

        [SerializeField] private GameObject _notifyGameObject;
        [SerializeField] private Button _button;
        private QuestModule _questModule;


        void Start()
        {

            // Clears all existing listeners, including those set in the Inspector, so only the
            // handlers added below run.
            _button.onClick.RemoveAllListeners();
            if (_takeRewardOnTap)
            {
                _button.onClick.AddListener(ButtonClickHandler);
            }
            else
            {
                _button.onClick.AddListener(ShowQuestManagerUI);
            }

            _button.onClick.AddListener(PlayGUISound);
            // The module is cached for the click handler and the periodic counter.
            _questModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<QuestModule>();
            // Runs the counter immediately and then every second. The string must match the method
            // name exactly.
            InvokeRepeating("UpdateNotifCounter", 0, 1);

        }

        private void SendAnal()
        {
            Anal.AnalManager.OnQuestOpen(SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance
                .SharedLogic.Get<QuestModule>().GetActiveQuests().Count,
                SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
        }

        private void ButtonClickHandler()
        {
            var quest = _questModule.GetTrackedQuest();
            // The reward is collected only when a tracked quest exists and is completed. Otherwise
            // the quest manager opens.
            if (quest != null && _questModule.GetQuestState(QuestModule.QuestParameterType.IsCompleted, quest.QuestId))
                SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<QuestModule>().CollectReward(quest.QuestId);
            else
                ShowQuestManagerUI();
        }

        private void ShowQuestManagerUI()
        {
            SingletonMonoBehaviour<SimpleUI>.Instance.Show<QuestManagerUI>();
            SendAnal();
        }

        void UpdateNotifCounter()
        {
            int counter = 0;
            foreach (var quest in _questModule.GetActiveQuests())
            {
                // Each active quest not yet seen adds 1, and each tick also runs
                // CheckQuestCompleted on every active quest. For example, 3 active quests with 1
                // seen and a ready daily reward give 2 + 1 = 3.
                counter += _questModule.GetQuestState(QuestModule.QuestParameterType.IsSeen, quest.QuestId) ? 0 : 1;
                _questModule.CheckQuestCompleted(quest);
            }

            // A time of 0 to the next daily reward means it can be claimed, so it adds 1.
            counter += SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                .Get<SharedLogic.ConcreteSharedLogic.src.Modules.DailyRewardsModule>().TimeToNextReward() == 0 ? 1 : 0;

            // The count is computed every tick but shown only when both the text and the badge
            // object are assigned.
            if (_countOfNotif != null && _notifyGameObject != null)
            {
                _countOfNotif.text = $"{counter}";
                _notifyGameObject.SetActive(counter > 0);
            }

           
        }
        
        /// <summary>
        /// The sound is looked up by this name in MasterAudio.
        /// </summary>
        private void PlayGUISound()
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound("GUI (1)");
        }
    }
}

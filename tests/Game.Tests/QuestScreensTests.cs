/*
 * These tests drive the home island's quest screen, HUD quest tracker and daily rewards through
 * buttons found by child name, and check the result in QuestModule and the reward modules. Quest
 * progress is made by storing statistics in StatisticModule, as a craft or an interaction would.
 * The quest screen is opened from the HUD's QuestButton, and reward buttons are invoked twice to
 * show a reward is paid only once. Dispose stops the host after each test.
 */
using System;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.DailyRewardsUi;
using TMPro;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class QuestScreensTests : IDisposable
    {
        public void Dispose()
        {
            StopHost();
        }

        private static T Child<T>(Component parent, string name) where T : Component
        {
            // Find only looks at the path under the parent. A missing child gives null, and then
            // GetComponent throws.
            return parent.transform.Find(name).GetComponent<T>();
        }

        private static HUDView Hud()
        {
            return SimpleUI.SimpleUI.Instance.Get<HUDView>();
        }

        // The HUD's quest tracker, as the HUD prefab holds it.
        private static HUDQuestManager Tracker()
        {
            return Child<HUDQuestManager>(Hud(), "QuestTracker");
        }

        private static QuestManagerUI OpenQuestScreen()
        {
            // Two frames after the tap let the quest screen show before it is fetched.
            TapChild(Hud(), "QuestButton");
            RunFrames(2);
            return SimpleUI.SimpleUI.Instance.Get<QuestManagerUI>();
        }

        [Fact]
        public void TheHudsQuestButtonOpensTheScreenThatListsTheActiveQuestsAndTracksTheChosenOneOnTheHud()
        {
            var quests = StartNewPlayerOnHomeIsland().Get<QuestModule>();
            // The HUD's tracker takes the new player's unseen first quest.
            Assert.Equal("quest_first_axe", quests.GetTrackedQuest().QuestId);

            var screen = OpenQuestScreen();
            Assert.True(screen.gameObject.activeInHierarchy);
            var list = Child<Transform>(screen, "_questListPanel");
            Assert.Equal(quests.GetActiveQuests().Count, list.childCount);
            Assert.Equal("quest_first_axe", Assert.Single(quests.GetActiveQuests()).QuestId);
            // Opening the screen marks the listed quest as seen. It has one condition row, and the
            // track button offers to stop tracking it.
            Assert.True(quests.GetQuestState(QuestModule.QuestParameterType.IsSeen, "quest_first_axe"));
            Assert.Equal(1, Child<Transform>(Child<QuestInfoIU>(screen, "_questInfo"), "_conditionPanel").childCount);
            Assert.Equal("Stop tracking", Child<TextMeshProUGUI>(Child<Button>(screen, "_trackButton"), "_trackButtonText").text);

            // The track button toggles tracking: first off, which hides the HUD panel, then back
            // on, which marks the list entry and refills the HUD.
            TapChild(screen, "_trackButton");
            Assert.Null(quests.GetTrackedQuest());
            Assert.False(Child<Transform>(Tracker(), "QuestPanel").gameObject.activeSelf);

            TapChild(screen, "_trackButton");
            Assert.Equal("quest_first_axe", quests.GetTrackedQuest().QuestId);
            Assert.True(Child<Image>(list.GetChild(0), "_trackedImage").enabled);
            Assert.True(Child<Transform>(Tracker(), "QuestPanel").gameObject.activeSelf);
            Assert.Equal("First axe", Child<TextMeshProUGUI>(Tracker(), "_questName").text);
        }

        [Fact]
        public void ACompletedQuestsRewardIsCollectedFromTheScreenOnce()
        {
            var core = StartNewPlayerOnHomeIsland();
            var quests = core.Get<QuestModule>();
            Assert.True(quests.GetQuestState(QuestModule.QuestParameterType.IsTaken, "quest_first_axe"));
            Assert.Contains(quests.GetActiveQuests(), q => q.QuestId == "quest_first_axe");
            Assert.False(quests.GetQuestState(QuestModule.QuestParameterType.IsCompleted, "quest_first_axe"));
            // Recording one stone axe craft completes the first quest.
            core.Get<StatisticModule>().StoreStatitic(ActionType.Craft, "axe_stone", 1);
            Assert.True(quests.GetQuestState(QuestModule.QuestParameterType.IsCompleted, "quest_first_axe"));

            var screen = OpenQuestScreen();
            var collect = Child<Button>(screen, "_collectRewardButton");
            Assert.True(collect.gameObject.activeSelf);
            // A completed quest offers its reward button in place of the track button.
            Assert.False(Child<Button>(screen, "_trackButton").gameObject.activeSelf);

            // The second click must not pay again. The totals below are one reward: 50 XP, 20
            // money and 5 wood sent to mail.
            collect.onClick.Invoke();
            collect.onClick.Invoke();
            EngineLoop.Frame();

            Assert.True(quests.GetQuestState(QuestModule.QuestParameterType.IsRewardTaken, "quest_first_axe"));
            Assert.False(quests.CollectReward("quest_first_axe"));
            Assert.Equal(50f, core.Get<ExperienceModule>().GetXP());
            Assert.Equal(20, (int)core.Get<MoneyModule>().GetMoneyAmount());
            Assert.Equal(5, core.Get<MailStorageModule>().GetItemCountByID("wood"));
            Assert.DoesNotContain(quests.GetActiveQuests(), q => q.QuestId == "quest_first_axe");
            Assert.Equal(quests.GetActiveQuests().Count, Child<Transform>(screen, "_questListPanel").childCount);
            // With the first quest gone, the tracker moves to the next quest, quest_chop.
            Assert.Equal("quest_chop", quests.GetTrackedQuest().QuestId);
        }

        [Fact]
        public void TheQuestScreenShowsTheNoQuestPanelWhenNoQuestIsActive()
        {
            var core = StartNewPlayerOnHomeIsland();
            var quests = core.Get<QuestModule>();
            // These statistics complete every quest in the chain in turn, leaving none active.
            core.Get<StatisticModule>().StoreStatitic(ActionType.Craft, "axe_stone", 1);
            quests.CollectReward("quest_first_axe");
            core.Get<StatisticModule>().StoreStatitic(ActionType.Interact, "palm_tree", 3);
            core.Get<StatisticModule>().StoreStatitic(ActionType.Travel, SceneNames.WorldMap, 1);
            Assert.Empty(quests.GetActiveQuests());

            var screen = OpenQuestScreen();

            // With no active quest, the screen shows the no-quest panel and hides the quest
            // details and both buttons.
            Assert.True(Child<Transform>(screen, "_noQuestPanel").gameObject.activeSelf);
            Assert.False(Child<Transform>(Child<QuestInfoIU>(screen, "_questInfo"), "_questInfoParentPanel").gameObject.activeSelf);
            Assert.False(Child<Button>(screen, "_trackButton").gameObject.activeSelf);
            Assert.False(Child<Button>(screen, "_collectRewardButton").gameObject.activeSelf);
        }

        [Fact]
        public void TheHudTrackerShowsTheTrackedQuestsConditionsUntilItIsCompleted()
        {
            var core = StartNewPlayerOnHomeIsland();
            var hud = Tracker();

            Assert.True(Child<Transform>(hud, "QuestPanel").gameObject.activeSelf);
            Assert.Equal("First axe", Child<TextMeshProUGUI>(hud, "_questName").text);
            var shown = Child<Transform>(hud, "_conditionPanel").GetComponentsInChildren<QuestConditionHUD>();
            var row = Assert.Single(shown);
            // The single condition row counts 0 of 1 stone axes crafted.
            Assert.Equal("0/1", Child<TextMeshProUGUI>(row, "_counterText").text);
            Assert.Equal("Craft a stone axe", Child<TextMeshProUGUI>(row, "_condText").text);
            Assert.True(Child<Transform>(hud, "_questConditionParent").gameObject.activeSelf);

            core.Get<StatisticModule>().StoreStatitic(ActionType.Craft, "axe_stone", 1);

            // Completing the tracked quest replaces its condition rows with the completed view.
            Assert.True(Child<QuestCompletedUI>(hud, "_questCompletedUI").gameObject.activeSelf);
            Assert.False(Child<Transform>(hud, "_questConditionParent").gameObject.activeSelf);
        }

        [Fact]
        public void TheHudTrackerTakesAnUnseenOrCompletedQuestWhenNoneIsTrackedButNotOneSeenAndLeft()
        {
            // A player who has seen the first quest on the quest screen and left it untracked comes back.
            StartFresh().SharedLogic.Get<QuestModule>().SetQuestState(QuestModule.QuestParameterType.IsSeen, "quest_first_axe", true);
            UnitySharedLogic.Instance.Save();
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            var core = UnitySharedLogic.Instance.SharedLogic;
            var quests = core.Get<QuestModule>();
            var hud = Tracker();
            RunFrames(5);
            // A quest that is seen and not completed is left untracked.
            Assert.Null(quests.GetTrackedQuest());
            Assert.False(Child<Transform>(hud, "QuestPanel").gameObject.activeSelf);

            core.Get<StatisticModule>().StoreStatitic(ActionType.Craft, "axe_stone", 1);
            // This runs a little over 2 seconds of frames; with a deltaTime of 0.02 that is 102.
            // Once completed, the quest is taken by the tracker.
            RunFrames((int)(2f / Time.deltaTime) + 2);
            Assert.Equal("quest_first_axe", quests.GetTrackedQuest().QuestId);
            Assert.True(Child<Transform>(hud, "QuestPanel").gameObject.activeSelf);
        }

        [Fact]
        public void TheDailyBonusIsTakenFromItsScreenOnceADay()
        {
            var core = StartNewPlayerOnHomeIsland();
            var rewards = core.Get<DailyRewardsModule>();
            TapChild(OpenQuestScreen(), "_dailyToggleButton");
            var screen = SimpleUI.SimpleUI.Instance.Get<QuestManagerUI>().GetComponentInChildren<DailyRewardsView>();
            var days = Child<Transform>(screen, "_contentParent");
            // The rewards screen holds one element for each day of the current UTC month.
            Assert.Equal(DateTime.DaysInMonth(DateTime.UtcNow.Year, DateTime.UtcNow.Month), days.childCount);
            var claim = Child<Button>(screen, "_claimRewardButton");
            Assert.True(rewards.CanGetReward(1));

            // Choosing the first day's element shows the claim button. Two clicks must claim it
            // only once.
            TapChild(days.GetChild(0).GetComponent<SampleDailyRewardElement>(), "_getRewardButton");
            EngineLoop.Frame();
            Assert.True(claim.gameObject.activeSelf);
            claim.onClick.Invoke();
            claim.onClick.Invoke();
            EngineLoop.Frame();

            Assert.True(rewards.IsRewardGetted(1));
            Assert.False(rewards.GetReward(1));
            // After the claim the next reward is some time away, so GetReward(1) refuses a second
            // one.
            Assert.True(rewards.TimeToNextReward() > 0);
            Assert.False(claim.gameObject.activeSelf);
            Assert.Equal(20, core.Get<MailStorageModule>().GetItemCountByID("coins"));

            // Day 2 can't be taken the same day: its claim button stays hidden, and invoking it
            // anyway changes nothing.
            TapChild(days.GetChild(1).GetComponent<SampleDailyRewardElement>(), "_getRewardButton");
            EngineLoop.Frame();
            Assert.False(claim.gameObject.activeSelf);
            claim.onClick.Invoke();
            Assert.False(rewards.IsRewardGetted(2));
            Assert.False(rewards.GetReward(2));

            // After saving, the mail storage state holds day 1's configured reward item with its
            // count.
            UnitySharedLogic.Instance.Save();
            var mail = ReadSavedState<MailStorageObject>("ConcreteSharedLogic.Modules.MailStorageModule");
            var reward = Definitions.GetAll<SharedLogic.ConcreteSharedLogic.src.Items.DailyRewardConfig>().Single(c => c.Day == 1).Reward.Single();
            Assert.Contains(mail.MailObjects, m => m.ItemId == reward.Key && m.Count.Value == reward.Value);
        }
    }
}

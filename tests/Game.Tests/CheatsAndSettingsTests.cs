using ConcreteSharedLogic.src;
using ConcreteSharedLogic.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class CheatsAndSettingsTests
    {
        [Fact]
        public void TakingAQuestFromTheCheatPanelFulfilsItsRequirements()
        {
            var quests = StartFresh().SharedLogic.Get<QuestModule>();
            var cheats = Placeholders.Create<CheatsManager>();
            EngineLoop.Frame();
            Assert.False(quests.GetQuestState(QuestModule.QuestParameterType.IsRewardTaken, "quest_first_axe"));

            // The first quest of the list, quest_chop, requires quest_first_axe done (GreaterEqual).
            TapField(cheats, "_takeQuest");
            Assert.True(quests.GetQuestState(QuestModule.QuestParameterType.IsRewardTaken, "quest_first_axe"));
        }

        [Fact]
        public void TheSettingsButtonOpensTheSettingsScreen()
        {
            StartFresh();
            Placeholders.Create<SimpleUI.SimpleUI>();
            var button = Placeholders.Create<SimpleUI.SettingsButton>();
            EngineLoop.Frame();

            TapField(button, "_button");
            EngineLoop.Frame();
            Assert.True(SimpleUI.SimpleUI.Instance.Get<SettingsUI>().gameObject.activeInHierarchy);
        }
    }
}

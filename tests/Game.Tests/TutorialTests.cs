using ConcreteSharedLogic.src;
using Core.Character.FirstPersonHands;
using Core.Character.InputSpace;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class TutorialTests : System.IDisposable
    {
        // The steps lock the player's movement in statics; unlock it for the tests that follow.
        public void Dispose()
        {
            PlayerInput.IsLockMove = false;
            FirstPersonControl.IsLockMove = false;
        }

        private static TutorialModule StartTutorialAt(TutorialStep step)
        {
            EngineLoop.Reset();
            EngineLoop.Frame();
            var logic = Placeholders.Create<UnitySharedLogic>();
            logic.DeleteSave();
            Placeholders.Create<SimpleUI.SimpleUI>();
            SceneManager.LoadScene(SceneNames.HomeScene);
            EngineLoop.Frame();
            var tutorial = logic.SharedLogic.Get<TutorialModule>();
            tutorial.SetStep(step);
            Placeholders.Create<BorderManager>();
            Placeholders.Create<TutorialManager>();
            return tutorial;
        }

        [Fact]
        public void OpeningTheShopAdvancesTheTutorialToTheMailItems()
        {
            var tutorial = StartTutorialAt(TutorialStep.OpenShop);
            RunFrames(3);
            Assert.Equal(TutorialStep.OpenShop, tutorial.GetStep());

            SimpleUI.SimpleUI.Instance.Show<ShopManagerUI>();
            RunFrames(2);
            Assert.Equal(TutorialStep.OpenMailItems, tutorial.GetStep());

            UnitySharedLogic.Instance.Save();
            var saved = ReadSavedState<TutorialState>(typeof(TutorialModule).FullName);
            Assert.Equal(TutorialStep.OpenMailItems, saved.CurrentStep);
        }

        [Fact]
        public void ClosingTheContainerLeadsTheTutorialToOpeningTheInventory()
        {
            var tutorial = StartTutorialAt(TutorialStep.CloseContainer);
            EngineLoop.Frame();
            Assert.True(PlayerInput.IsLockMove);

            // The container's inventory screen is not open: the player has closed it.
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenInvetory, tutorial.GetStep());
        }

        [Fact]
        public void LeavingThePirateChestBeforeTakingItsLootSendsTheTutorialBackToOpeningIt()
        {
            var tutorial = StartTutorialAt(TutorialStep.GetPirateLoot);
            EngineLoop.Frame();
            Assert.True(FirstPersonControl.IsLockMove);

            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenPirateContainer, tutorial.GetStep());
        }
    }
}

using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using Core.Character.FirstPersonHands;
using Core.Character.InputSpace;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The tutorial's steps that lead the player back when a screen is closed too early, in a new player's game as the host starts it.
    [Collection("Engine")]
    public class TutorialTests : System.IDisposable
    {
        // The steps lock the player's movement in statics; unlock it for the tests that follow.
        public void Dispose()
        {
            StopHost();
            PlayerInput.IsLockMove = false;
            FirstPersonControl.IsLockMove = false;
        }

        // A new player who left the game at that step, starting it again.
        private static TutorialModule StartTutorialAt(TutorialStep step)
        {
            // The step is saved and the host restarted, so the tutorial resumes from that step as
            // on a new launch.
            StartNewPlayerOnHomeIsland().Get<TutorialModule>().SetStep(step);
            UnitySharedLogic.Instance.Save();
            // StartHost stops the running host before starting again.
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            return UnitySharedLogic.Instance.SharedLogic.Get<TutorialModule>();
        }

        [Fact]
        public void ClosingTheContainerLeadsTheTutorialToOpeningTheInventory()
        {
            var tutorial = StartTutorialAt(TutorialStep.CloseContainer);

            // The container's inventory screen is not open: the player has closed it; the step frees the movement it locked.
            EngineLoop.Frame();
            // The enum member's name is spelled as the module declares it.
            Assert.Equal(TutorialStep.OpenInvetory, tutorial.GetStep());
            Assert.False(PlayerInput.IsLockMove);
        }

        [Fact]
        public void LeavingThePirateChestBeforeTakingItsLootSendsTheTutorialBackToOpeningIt()
        {
            var tutorial = StartTutorialAt(TutorialStep.GetPirateLoot);

            // The chest's screen is not open: the step sends the player back to it and frees the movement it locked.
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenPirateContainer, tutorial.GetStep());
            Assert.False(FirstPersonControl.IsLockMove);
        }

        [Fact]
        public void TheMentorsDialogShownOverAnotherKeepsThePlayerStill()
        {
            StartNewPlayerOnHomeIsland();

            // The second dialog opens while the first is still up.
            SimpleUI.Dialog.Show("Mentor", "First");
            SimpleUI.Dialog.Show("Mentor", "Second");
            EngineLoop.Frame();

            // Movement stays locked after a frame with both dialogs shown.
            Assert.True(FirstPersonControl.IsLockMove);
        }
    }
}

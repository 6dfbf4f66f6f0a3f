using GameUI.Comics;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ComicsTests : System.IDisposable
    {
        public void Dispose()
        {
            // Each test starts its own host, so it is stopped here for the next one.
            StopHost();
        }

        [Fact]
        public void SkippingTheComicsEndsItAtTheCurrentFrameAndStartsANewGame()
        {
            OlderGameFlowTests.StartAt("Comics");
            var view = Object.FindObjectOfType<ComicsUIView>();
            var completed = 0;
            view.OnComplete += () => completed++;

            // One frame lets the view start before the buttons are pressed.
            EngineLoop.Frame();
            view.Btn_skipAll();
            // A second skip must not complete the comics a second time.
            view.Btn_skipAll();
            for (int i = 0; i < 200 && completed == 0; i++)
            {
                EngineLoop.Frame();
            }

            // Skipping ends at the slide shown, so the slide does not move past 0.
            Assert.Equal(0, view.CurrentSlideID);
            Assert.Equal(1, completed);
            RunUntilScene("loadingScene");
            Assert.Equal("GameScene", LevelLoader.LevelToLoad);
            Assert.True(MySingleton.isNewGame);
        }

        [Fact]
        public void TheNextButtonTurnsTheFirstSlideOverBeforeItsTextIsShown()
        {
            OlderGameFlowTests.StartAt("Comics");
            var view = Object.FindObjectOfType<ComicsUIView>();

            EngineLoop.Frame();
            // Pressed on the first frame, before the slide's text is shown.
            view.Btn_next();

            Assert.Equal(1, view.CurrentSlideID);
        }
    }
}

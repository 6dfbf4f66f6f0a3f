using System.Collections.Generic;
using Comics.Data;
using GameUI.Comics;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ComicsTests
    {
        private static ComicsData Comics(int slides)
        {
            var data = new ComicsData { Slides = new List<ComicsSlideData>() };
            for (int i = 0; i < slides; i++)
            {
                data.Slides.Add(new ComicsSlideData { ID = i, ImageResource = "Comics/slide_" + i, WaitTime = 0.5f });
            }

            return data;
        }

        [Fact]
        public void TheComicsShowsEachFrameInTurnAndEnds()
        {
            EngineLoop.Reset();
            var view = Placeholders.Create<ComicsUIView>();
            var shown = new List<int>();
            var completed = 0;
            view.OnSlideChanged += id => shown.Add(id);
            view.OnComplete += () => completed++;

            view.Show(Comics(3));
            for (int i = 0; i < 2000 && completed == 0; i++)
            {
                EngineLoop.Frame();
            }

            Assert.Equal(new[] { 0, 1, 2 }, shown);
            Assert.Equal(1, completed);
            Assert.Equal(3, view.CurrentSlideID);
        }

        [Fact]
        public void SkippingTheComicsEndsItAtTheCurrentFrame()
        {
            EngineLoop.Reset();
            var view = Placeholders.Create<ComicsUIView>();
            var shown = new List<int>();
            var completed = 0;
            view.OnSlideChanged += id => shown.Add(id);
            view.OnComplete += () => completed++;

            view.Show(Comics(3));
            EngineLoop.Frame();
            view.Btn_skipAll();
            view.Btn_skipAll();
            RunFrames(200);

            Assert.Equal(new[] { 0 }, shown);
            Assert.Equal(1, completed);
        }
    }
}

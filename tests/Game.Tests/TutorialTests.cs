using System.IO;
using ConcreteSharedLogic.src;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.Extensions;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class TutorialTests
    {
        private static UnitySharedLogic StartTutorialAt(TutorialStep step)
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
            return logic;
        }

        [Fact]
        public void OpeningTheShopAdvancesTheTutorialToTheMailItems()
        {
            var logic = StartTutorialAt(TutorialStep.OpenShop);
            var tutorial = logic.SharedLogic.Get<TutorialModule>();
            EngineLoop.Run(3);
            Assert.Equal(TutorialStep.OpenShop, tutorial.GetStep());

            SimpleUI.SimpleUI.Instance.Show<ShopManagerUI>();
            EngineLoop.Run(2);
            Assert.Equal(TutorialStep.OpenMailItems, tutorial.GetStep());

            logic.Save();
            var save = Serializer.Deserialize<SaveData>(File.ReadAllBytes(UnitySharedLogic.SavePath));
            var saved = Serializer.Deserialize<TutorialState>(save._savedSates[typeof(TutorialModule).FullName.ComputeHash()]);
            Assert.Equal(TutorialStep.OpenMailItems, saved.CurrentStep);
        }
    }
}

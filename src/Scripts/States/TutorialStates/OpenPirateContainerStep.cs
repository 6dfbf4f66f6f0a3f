/*
 * An OpenChestStep with the pirate-container prompt; an open inventory screen leads on to
 * GetPirateLoot.
 */
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace Tutorial
{
    public class OpenPirateContainerStep : OpenChestStep
    {
        public override TutorialStep StateID => TutorialStep.OpenPirateContainer;

        protected override string TextKey => "tutorial_open_pirate_container";

        protected override TutorialStep NextStep => TutorialStep.GetPirateLoot;
    }
}

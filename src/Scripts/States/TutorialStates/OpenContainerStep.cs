/*
 * An OpenChestStep with the open-container prompt; an open inventory screen leads on to
 * GetItemsFromContainer.
 */
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace Tutorial
{
    public class OpenContainerStep : OpenChestStep
    {
        public override TutorialStep StateID => TutorialStep.OpenContainer;

        protected override string TextKey => "tutorial_open_container";

        protected override TutorialStep NextStep => TutorialStep.GetItemsFromContainer;
    }
}

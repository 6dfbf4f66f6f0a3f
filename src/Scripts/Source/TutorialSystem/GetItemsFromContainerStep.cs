/*
 * Tutorial step that keeps the player on the container screen until the container is emptied.
 * Enter locks movement. Each Execute call first checks the inventory view. If it was closed, the
 * step goes back to OpenContainer. Otherwise it cuts a hole in the modal blocker over the take-all
 * button and moves on to OpenInvetory once the other storage is empty. Exit hides the view and
 * blocker and unlocks movement on either path.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using Core.Character.FirstPersonHands;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using SimpleUI;
using SimpleUI.Inventory;

namespace Tutorial {
    public class GetItemsFromContainerStep : FSMState<TutorialManager, TutorialStep> {
        public GetItemsFromContainerStep() {
        }

        public override TutorialStep StateID => TutorialStep.GetItemsFromContainer;

        public override void Enter() {
            FirstPersonControl.IsLockMove = true;
        }

        public override void Execute() {
            InventoryView view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            // Closing the view ends this step, and Exit deactivates the view whichever transition
            // follows.
            if (!view.gameObject.activeInHierarchy) {
                _entity.ChangeStep(TutorialStep.OpenContainer);
                return;
            }

            // Refreshed on every call so the hole follows the button's current rect.
            SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>().ActivateHole(view.GetTakeAllBtnRect(), 1f);
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();

            if (UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>().IsEmpty(view.GetOtherInventoryIndex())) {
                _entity.ChangeStep(TutorialStep.OpenInvetory);
            }
        }

        public override void Exit() {
            InventoryView view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            view.gameObject.SetActive(false);
            SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();
            FirstPersonControl.IsLockMove = false;
        }
    }
}

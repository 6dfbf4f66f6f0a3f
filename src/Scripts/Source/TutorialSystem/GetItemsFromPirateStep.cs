/*
 * Tutorial step that makes the player loot a pirate's container through its take-all button. Each
 * Execute call checks the inventory view. If the view is closed, the step returns to
 * OpenPirateContainer. Otherwise the modal blocker leaves only the take-all button reachable, and
 * the step advances to Build once the other storage is empty. Exit hides the view and blocker,
 * unlocks movement and destroys the tracked "Pirate_Tutor" object. That object is destroyed on the
 * backward path as well.
 */
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using SimpleUI;
using SimpleUI.Inventory;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using Core.Character.FirstPersonHands;

namespace Tutorial {
    public class GetItemsFromPirateStep : FSMState<TutorialManager, TutorialStep> {
        public GetItemsFromPirateStep() {
        }

        public override TutorialStep StateID => TutorialStep.GetPirateLoot;

        public override void Enter() {
            FirstPersonControl.IsLockMove = true;
        }

        public override void Execute() {
            InventoryView view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            if (!view.gameObject.activeInHierarchy) {
                _entity.ChangeStep(TutorialStep.OpenPirateContainer);
                return;
            }

            SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>().ActivateHole(view.GetTakeAllBtnRect(), 1f);
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();

            // The storage index comes from the view, so the check applies to whichever container
            // is open.
            if (UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>().IsEmpty(view.GetOtherInventoryIndex())) {
                _entity.ChangeStep(TutorialStep.Build);
            }
        }

        public override void Exit() {
            InventoryView view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            view.gameObject.SetActive(false);
            SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();
            FirstPersonControl.IsLockMove = false;
            // The lookup result is dereferenced directly, so the target manager must still hold
            // the "Pirate_Tutor" entry when this runs.
            Object.Destroy(_entity.GetTargetManager().GetTargetObj("Pirate_Tutor").gameObject);
        }
    }
}

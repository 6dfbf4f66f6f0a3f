/*
 * Tutorial step that guides the player through using the amulet and then equipping a weapon. Enter
 * opens the inventory with the player doll and locks movement. While the amulet is still in the
 * inventory, the modal blocker first highlights the amulet and then the use button. Once the
 * amulet count is zero, a mentor dialog plays one time, and the step waits for a weapon to be
 * equipped before moving to CloseInventory. An idle timer replays the equipping hint when there is
 * no input.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using Core.Character.FirstPersonHands;
using FSM;
using I2.Loc;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.Inventory;
using UnityEngine;

namespace Tutorial {
    public class ItemsEquipingStep : FSMState<TutorialManager, TutorialStep> {
        /// <summary>
        /// Latches true when the amulet leaves the inventory and never resets, so the dialog only
        /// plays once per instance.
        /// </summary>
        private bool _amuletGetted = false;

        /// <summary>
        /// Seconds without touch or key input, used to replay the equipping hint.
        /// </summary>
        private float IdleTime;

        public ItemsEquipingStep() {
        }

        public override TutorialStep StateID => TutorialStep.ItemsEquiping;

        public override void Enter() {
            SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>().ShowWtihPlayerDoll();
            FirstPersonControl.IsLockMove = true;
        }

        public override void Execute() {
            InventoryView view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            if (!view.gameObject.activeInHierarchy) {
                _entity.ChangeStep(TutorialStep.OpenInvetory);
                return;
            }

            // A zero count is treated as the amulet having been used. From then on the blocker is
            // hidden and the weapon check takes over.
            if (!_amuletGetted && UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count("amulet") == 0) {
                SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();
                _amuletGetted = true;
                SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>().PlayEquipingAnim();
                SimpleUI.Dialog.Show(
                    GameLocalization.Localize("tutorial_mentor_name2"),
                    GameLocalization.Localize("tutorial_mentor_equip_intro"),
                    Resources.Load<Sprite>("Tutorial/amulet"),
                    null,
                    null,
                    null,
                    () => { }
                );
            }

            // The hole moves in two stages: first over the amulet, then over the use button once
            // the amulet is selected.
            if (!_amuletGetted) {
                RectTransform itemRect = view.GetRectTransformByName("amulet");
                if (!view.IsSelectedItemByName("amulet")) {
                    SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>().ActivateHole(itemRect, 1f);
                    SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();
                }
                else {
                    SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>().ActivateHole(view.GetUseBtnRect(), 1f);
                    SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();
                }
                return;
            }

            EquipmentModuleState equipment = UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>().GetInfo();
            // There is no return here, so the idle timer below still runs during the same call.
            if (!equipment.GetEquip(EquipType.weapon).IsEmpty()) {
                _entity.ChangeStep(TutorialStep.CloseInventory);
            }
            if(Input.touchCount == 0 && !Input.anyKey) {
                IdleTime += Time.deltaTime;
            }
            else {
                SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>().StopPlayingEquipingAnim();
                IdleTime = 0f;
            }

            // For example, after 5 seconds with no input the hint replays and the timer restarts,
            // so it repeats every 5 seconds.
            if(IdleTime >= 5f) {
                SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>().PlayEquipingAnim();
                IdleTime = 0f;
            }
        }

        public override void Exit() {
            IdleTime = 0f;
            FirstPersonControl.IsLockMove = false;
        }
    }
}

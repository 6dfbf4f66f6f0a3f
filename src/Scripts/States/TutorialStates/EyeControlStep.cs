/*
 * Tutorial step that locks every button but Touchpad, hides the joystick and locks movement. It
 * waits for the Player-tagged object to turn 45 degrees from the yaw it had when first found, then
 * moves to OpenContainer; Exit undoes the locks.
 */
using Core.Character.InputSpace;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

namespace Tutorial
{
    public class EyeControlStep : FSMState<TutorialManager, TutorialStep>
    {
        private const float LookAroundAngle = 45f;

        private GameObject _player;
        private float _startYaw;

        public override TutorialStep StateID => TutorialStep.EyeСontrol;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableAllButtons();
            _entity.GetButtonsManager().EnableButton("Touchpad");
            _entity.GetButtonsManager().SetActiveOfButton("Joystick", false);
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_eye_control"), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
            PlayerInput.IsLockMove = true;
            _player = null;
        }

        public override void Execute()
        {
            if (_player == null)
            {
                // The player may not exist yet, so the search repeats on each Execute and the
                // start yaw is taken only once it is found.
                _player = GameObject.FindWithTag("Player");
                if (_player == null)
                {
                    return;
                }
                _startYaw = _player.transform.eulerAngles.y;
            }

            // DeltaAngle wraps across 360: from a start yaw of 350, a yaw of 30 gives 40 and the
            // step waits, while a yaw of 40 gives 50 and it advances.
            if (Mathf.Abs(Mathf.DeltaAngle(_startYaw, _player.transform.eulerAngles.y)) >= LookAroundAngle)
            {
                _entity.ChangeStep(TutorialStep.OpenContainer);
            }
        }

        public override void Exit()
        {
            _entity.GetButtonsManager().SetActiveOfButton("Joystick", true);
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            _entity.GetTutMessageManager().Hide();
            PlayerInput.IsLockMove = false;
        }
    }
}

/*
 * Feeds the move style to the animator's Sneak parameter as -1 for crouch, 0 for walk and 1 for
 * run. The value is damped over 1/_sens seconds, which is 0.2 with the default.
 */
using UnityEngine;

namespace Core.Character
{
    public class MoveStyleManager : MonoBehaviour
    {
        [SerializeField] private MoveStyle _moveStyle = MoveStyle.Walk;
        [SerializeField] private float _sens = 5;

        Animator _anim;

        float _style;
        bool _containSneak;
        
        void Start()
        {
            _anim = GetComponent<Animator>();
            // Checked once, so animators without a Sneak parameter are never written to.
            _containSneak = AnimContainParam.ContainsParam(_anim, AnimatorHashes.Sneak);
        }

        public MoveStyle GetMoveStyle()
        {
            return _moveStyle;
        }

        public void SetStyleToRun()
        {
            // Does not change _moveStyle itself; when not already running, it only releases the
            // Sit button.
            if (_moveStyle == MoveStyle.Run)
                return;

            CustomInput.CustomButton.AllButtons1["Sit"].Release();
        }

        public void SetMoveStyle(MoveStyle moveStyle)
        {
            _moveStyle = moveStyle;
        }

        void Update()
        {
            switch (_moveStyle)
            {
                case MoveStyle.Crouch:
                    _style = -1;
                    break;
                case MoveStyle.Walk:
                    _style = 0;
                    break;
                case MoveStyle.Run:
                    _style = 1;
                    break;
            }

            if (_containSneak)
            {
                _anim.SetFloat(AnimatorHashes.Sneak, _style, 1/_sens, Time.deltaTime);
            }
        }
    }
}

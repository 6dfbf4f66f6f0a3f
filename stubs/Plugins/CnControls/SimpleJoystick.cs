// Stand-in for the CN Controls plug-in: CnControls.SimpleJoystick, the on-screen stick. No touch ever drags it; it keeps whether the tutorial holds it.
using UnityEngine;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour
    {
        private bool _isTutorState;

        public void SetTutorState(bool state)
        {
            _isTutorState = state;
        }
    }
}

// Stand-in for the CN Controls plug-in: CnControls.CnInputManager, the touch-control input, handed on to UnityEngine.Input (there are no on-screen touches here).
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName)
        {
            return Input.GetAxis(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            return Input.GetButton(buttonName);
        }
    }
}

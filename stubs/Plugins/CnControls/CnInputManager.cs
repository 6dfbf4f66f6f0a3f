// Stand-in for the CN Controls plug-in: CnControls.CnInputManager, the touch-control input: the axes that the
// on-screen controls register, handed on to UnityEngine.Input for any other axis (there are no on-screen touches here).
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        private static readonly Dictionary<string, List<VirtualAxis>> _axes = new Dictionary<string, List<VirtualAxis>>();

        public static float GetAxis(string axisName)
        {
            List<VirtualAxis> axes;
            if (_axes.TryGetValue(axisName, out axes) && axes.Count > 0)
            {
                var value = 0f;
                foreach (var axis in axes)
                {
                    value += axis.Value;
                }
                return value;
            }
            return Input.GetAxis(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            return Input.GetButton(buttonName);
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            List<VirtualAxis> axes;
            if (!_axes.TryGetValue(axis.Name, out axes))
            {
                axes = new List<VirtualAxis>();
                _axes[axis.Name] = axes;
            }
            axes.Add(axis);
        }

        public static void UnregisterVirtualAxis(VirtualAxis axis)
        {
            List<VirtualAxis> axes;
            if (_axes.TryGetValue(axis.Name, out axes))
            {
                axes.Remove(axis);
            }
        }
    }
}

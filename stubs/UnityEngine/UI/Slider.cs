// Stand-in for the Unity engine: UnityEngine.UI.Slider.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
    }
}

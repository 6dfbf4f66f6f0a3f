// Stand-in for the Unity engine: UnityEngine.UI.Dropdown.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
    }
}

// Stand-in for the Unity engine: UnityEngine.UI.ToggleGroup.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
    }
}

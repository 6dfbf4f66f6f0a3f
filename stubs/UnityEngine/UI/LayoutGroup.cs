// Stand-in for the Unity engine: UnityEngine.UI.LayoutGroup.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutGroup : UIBehaviour
    {
    }
}

// Stand-in for the Unity engine: UnityEngine.UI.VerticalLayoutGroup.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : LayoutGroup
    {
    }
}

// Stand-in for the Unity engine: UnityEngine.UI.HorizontalLayoutGroup.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : LayoutGroup
    {
    }
}

// Stand-in for the Unity engine: UnityEngine.UI.GridLayoutGroup.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
    }
}

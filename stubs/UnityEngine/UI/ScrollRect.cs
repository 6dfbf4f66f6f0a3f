// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
    }
}

// Stand-in for the Unity engine: UnityEngine.UI.Toggle.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
    }
}

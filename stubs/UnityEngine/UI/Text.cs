// Stand-in for the Unity engine: UnityEngine.UI.Text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
    }
}

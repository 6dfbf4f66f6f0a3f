// Stand-in for the Unity engine: UnityEngine.UI.Image.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : Graphic
    {
    }
}

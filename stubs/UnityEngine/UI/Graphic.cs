// Stand-in for the Unity engine: UnityEngine.UI.Graphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
    }
}

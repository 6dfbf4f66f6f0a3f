// Stand-in for the Unity engine: UnityEngine.UI.InputField.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
    }
}

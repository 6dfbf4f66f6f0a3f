// Stand-in for the Unity engine: UnityEngine.UI.InputField.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }
}

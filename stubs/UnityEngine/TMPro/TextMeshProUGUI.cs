// Stand-in for the Unity engine: TextMesh Pro, TMPro.TextMeshProUGUI.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}

// Stand-in for the Unity engine: TextMesh Pro, TMPro.TMP_Text.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
    }
}

// Stand-in for TextMesh Pro: TMPro.TextMeshProUGUI.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}

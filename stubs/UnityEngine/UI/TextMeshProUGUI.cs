// Stand-in for TextMeshPro's TextMeshProUGUI: a UI text label.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}

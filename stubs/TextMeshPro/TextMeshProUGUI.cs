// Stand-in for TextMeshPro (TMPro): a UI text component that keeps its text; not a kind of UI.Text.
namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text = string.Empty;
	}
}

// Stand-in of the Unity engine's TextMesh Pro package: text components as values.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		public string text { get; set; }
	}

	public class TextMeshProUGUI : TMP_Text { }
}

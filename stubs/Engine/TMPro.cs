// Stand-in of the Unity engine's TextMesh Pro package: text components as values.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		public string text { get; set; } = "";
	}
}

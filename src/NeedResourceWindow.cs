using UnityEngine;
using UnityEngine.UI;

// Message window (code 5): which resource is missing and how much of it
public class NeedResourceWindow : WarningWindow
{
	public Text CountLabel;

	public int Count { get; private set; }

	public ResourceType Type { get; private set; }

	public void SetInfo(string text, int count, ResourceType type)
	{
		Count = count;
		Type = type;
		SetText(text, string.Empty);
		CountLabel.text = count.ToString();
	}
}

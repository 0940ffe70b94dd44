using UnityEngine;
using UnityEngine.UI;

// Message window; Interface keeps them in MessageWindows and finds them by Code
public class WarningWindow : MonoBehaviour
{
	// code Interface looks the window up by (1 info, 5 need resource, 6 last island, 7 rarity, 12 key + title...)
	public int Code;

	public Text MessageLabel;

	public Text TitleLabel;

	// message and title may be text keys or ready texts: getText returns unknown keys unchanged
	public void SetText(string message, string title)
	{
		MessageLabel.text = TextController.Instance.getText(message);
		TitleLabel.text = string.IsNullOrEmpty(title) ? string.Empty : TextController.Instance.getText(title);
	}

	// close button
	public void Close()
	{
		Interface.Instance.CloseMessageWindow(Code);
	}
}

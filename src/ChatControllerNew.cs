/*
 * Shows or hides the main screen's chat window and records which, through the last instance to
 * wake.
 */
using UnityEngine;

// Chat of the main screen
public class ChatControllerNew : MonoBehaviour
{
	public static ChatControllerNew Instance;

	public GameObject ChatWindow;

	public bool IsShown { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void ShowChat(bool value)
	{
		IsShown = value;
		ChatWindow.SetActive(value);
	}
}

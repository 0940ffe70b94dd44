using System;
using System.Collections;
using UnityEngine;

// Slides the opened chat panel out of the screen
public class ChatMover : MonoBehaviour
{
	public static ChatMover Instance;

	public GameObject ChatPanel;

	// local position of the panel when hidden
	public Vector3 HiddenPosition = new Vector3(-1000f, 0f, 0f);

	public float MoveTime = 0.3f;

	void Awake()
	{
		Instance = this;
	}

	// slides the panel out, then calls onHidden (may be null)
	public void HideChat(Action onHidden)
	{
		StopAllCoroutines();
		StartCoroutine(Slide(onHidden));
	}

	// hides the panel at once
	public void FastHide()
	{
		StopAllCoroutines();
		ChatPanel.transform.localPosition = HiddenPosition;
	}

	private IEnumerator Slide(Action onHidden)
	{
		Transform panel = ChatPanel.transform;
		Vector3 start = panel.localPosition;
		float time = 0f;
		while (time < MoveTime)
		{
			time += Time.deltaTime;
			panel.localPosition = Vector3.Lerp(start, HiddenPosition, time / MoveTime);
			yield return null;
		}
		panel.localPosition = HiddenPosition;
		if (onHidden != null)
		{
			onHidden();
		}
	}
}

using System.Collections;
using UnityEngine;

// Gates that close over the screen while the game goes to a battle and back to the map
public class GatePanel : MonoBehaviour
{
	public static GatePanel Instance;

	// root of the gates, shown only while they move or stay closed
	public GameObject Gates;

	public GameObject LeftDoor;

	public GameObject RightDoor;

	// half of the screen the doors cover
	public float DoorWidth = 640f;

	// seconds for the doors to close or open
	public float AnimationTime = 0.5f;

	// seconds the gates stay closed after the scene switch began
	public float ClosedTime = 0.5f;

	// 0 - gates open, 1 - gates closed
	public float Progress { get; private set; }

	public bool IsAnimating { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	// false: close the gates, switch between the map and the battle, then open them again;
	// true: open the gates
	public void startAnimation(bool open)
	{
		if (IsAnimating)
		{
			return;
		}
		StartCoroutine(open ? OpenGates() : CloseAndSwitch());
	}

	// the camera of the canvas the gates are drawn on (the main scene's camera after a battle)
	public void setCamera(Camera cam)
	{
		Canvas canvas = GetComponent<Canvas>();
		if (canvas != null)
		{
			canvas.worldCamera = cam;
		}
	}

	private IEnumerator CloseAndSwitch()
	{
		IsAnimating = true;
		Gates.SetActive(true);
		yield return StartCoroutine(MoveDoors(1f));

		// in the battle the gates lead back to the map, on the map into the battle
		if (MainController.InBattle)
		{
			BattleInterface.Instance.CloseBattle();
		}
		else
		{
			MainController.Instance.ToBattleScene();
		}

		yield return new WaitForSeconds(ClosedTime);
		yield return StartCoroutine(MoveDoors(0f));
		Gates.SetActive(false);
		IsAnimating = false;
	}

	private IEnumerator OpenGates()
	{
		IsAnimating = true;
		yield return StartCoroutine(MoveDoors(0f));
		Gates.SetActive(false);
		IsAnimating = false;
	}

	private IEnumerator MoveDoors(float target)
	{
		while (Progress != target)
		{
			Progress = Mathf.MoveTowards(Progress, target, Time.deltaTime / AnimationTime);
			SetDoors();
			yield return null;
		}
	}

	private void SetDoors()
	{
		// open: each door a whole width away from its closed place
		float shift = DoorWidth * (1.5f - Progress);
		LeftDoor.transform.localPosition = new Vector3(-shift, 0f, 0f);
		RightDoor.transform.localPosition = new Vector3(shift, 0f, 0f);
	}
}

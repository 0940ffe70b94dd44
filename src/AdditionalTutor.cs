using System;
using System.Collections.Generic;
using UnityEngine;

// Short tutorials of single features (items, level up, team slot, clan search, craft, quests).
// A tutorial of a type runs while BalanceController.advTutorial holds it (ID = (int)type) and it is not finished.
// actionTutorial(type, n): the player did action n, the arrow now points at step n + 1.
public class AdditionalTutor : MonoBehaviour
{
	public enum TutorialType
	{
		AddCloth = 101,
		OpenInfoTnventory = 102,
		LevelUp1 = 103,
		LevelUp2 = 104,
		BuySlot = 105,
		SearchClan = 106,
		CraftCloth = 107,
		Quest = 108
	}

	// arrow that points at the place the player has to press
	[Serializable]
	public class Arrow
	{
		public enum Directions
		{
			Up,
			Down,
			Left,
			Right
		}

		public GameObject ArrowObject;

		// distance from the target
		public float Offset = 60f;

		// the arrow stands beside the target on the side of dir and points at it
		public void setArrow(RectTransform target, Directions dir)
		{
			if (ArrowObject == null)
			{
				return;
			}
			Vector3 shift = Vector3.zero;
			switch (dir)
			{
			case Directions.Up:
				shift = new Vector3(0f, Offset, 0f);
				break;
			case Directions.Down:
				shift = new Vector3(0f, -Offset, 0f);
				break;
			case Directions.Left:
				shift = new Vector3(-Offset, 0f, 0f);
				break;
			case Directions.Right:
				shift = new Vector3(Offset, 0f, 0f);
				break;
			}
			// The shift is added to the world position, so Offset is in world units.
			ArrowObject.transform.position = target.position + shift;
			ArrowObject.SetActive(true);
		}

		public void ResetArrow()
		{
			if (ArrowObject != null)
			{
				ArrowObject.SetActive(false);
			}
		}
	}

	// where the arrow points at a step of a tutorial
	[Serializable]
	public class StepInfo
	{
		public TutorialType Type;
		public int Step;
		public RectTransform Target;
		public Arrow.Directions Direction;
	}

	public static AdditionalTutor Instance;

	public Arrow arrowController;

	public List<StepInfo> Steps = new List<StepInfo>();

	// current step of each running tutorial (1 = its entry on the main screen)
	private Dictionary<TutorialType, int> CurrentSteps = new Dictionary<TutorialType, int>();

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		OnlineBuffer.OnUserDataUpdate += OnUserDataUpdate;
	}

	void OnDestroy()
	{
		OnlineBuffer.OnUserDataUpdate -= OnUserDataUpdate;
	}

	// at login the player's tutorials are those the server has not recorded as finished
	private void OnUserDataUpdate(int status)
	{
		// Only the login load (status 0) rebuilds the list; InvokeUpdate sends 1, so later updates
		// keep the current steps.
		if (status != 0)
		{
			return;
		}
		List<Tutorial> tutorials = BalanceController.Instance.advTutorial;
		// Both are cleared before refilling, so a second login neither duplicates tutorials nor
		// keeps steps of the last session.
		tutorials.Clear();
		CurrentSteps.Clear();
		foreach (TutorialType type in Enum.GetValues(typeof(TutorialType)))
		{
			if (!OnlineBuffer.Instance.MyTutorials.ContainsKey((int)type))
			{
				tutorials.Add(new Tutorial { ID = (int)type });
			}
		}
	}

	public bool IsActive(TutorialType type)
	{
		Tutorial tutorial = BalanceController.Instance.getTutorByID((int)type);
		// A finished tutorial waiting for its reward counts as not running, so no action moves its
		// arrow.
		return tutorial != null && !tutorial.isWaitForReward;
	}

	public int GetStep(TutorialType type)
	{
		return CurrentSteps.ContainsKey(type) ? CurrentSteps[type] : 1;
	}

	public void actionTutorial(TutorialType type, int step)
	{
		// Only an action at or past the current step moves on, e.g. at step 3 action 2 does
		// nothing and action 3 sets 4.
		if (IsActive(type) && GetStep(type) <= step)
		{
			SetStep(type, step + 1);
		}
	}

	// the same action may be done again while cond holds (e.g. level up while the hero is below level 5)
	public void actionTutorialRepeating(TutorialType type, int step, bool cond)
	{
		// Unlike actionTutorial there is no step check, so it may also set the step back.
		if (cond && IsActive(type))
		{
			SetStep(type, step + 1);
		}
	}

	// the player left the window while the tutorial waited for step: back to its entry
	public void checkTutorialCancel(TutorialType type, int step)
	{
		if (IsActive(type) && GetStep(type) == step)
		{
			// Set directly rather than by SetStep, so the arrow is hidden instead of shown at the
			// entry.
			CurrentSteps[type] = 1;
			arrowController.ResetArrow();
		}
	}

	// the tutorial is done: it waits for its reward and the server records it
	public void sendEndTutor(TutorialType type)
	{
		// A second call for the same type sends nothing, as setAsWaiting makes it inactive.
		if (!IsActive(type))
		{
			return;
		}
		BalanceController.Instance.setAsWaiting((int)type);
		ServerController.Instance.SetTutorialStep((int)type);
		// The step is dropped so a new run of the type starts at 1.
		CurrentSteps.Remove(type);
		arrowController.ResetArrow();
	}

	// quest tutorial: action step, or its end
	public void allQuestCheck(int step, bool isEnd)
	{
		if (isEnd)
		{
			sendEndTutor(TutorialType.Quest);
		}
		else
		{
			actionTutorial(TutorialType.Quest, step);
		}
	}

	// back on the main screen: the arrow of the first running tutorial at its current step
	public void updateTutorial()
	{
		// Enum.GetValues yields ascending IDs, so the lowest running ID wins; only one arrow
		// exists.
		foreach (TutorialType type in Enum.GetValues(typeof(TutorialType)))
		{
			if (IsActive(type))
			{
				ShowStep(type, GetStep(type));
				return;
			}
		}
		arrowController.ResetArrow();
	}

	private void SetStep(TutorialType type, int step)
	{
		CurrentSteps[type] = step;
		ShowStep(type, step);
	}

	private void ShowStep(TutorialType type, int step)
	{
		// The first matching entry with a target is used; a step with no entry hides the arrow.
		foreach (StepInfo info in Steps)
		{
			if (info.Type == type && info.Step == step && info.Target != null)
			{
				arrowController.setArrow(info.Target, info.Direction);
				return;
			}
		}
		arrowController.ResetArrow();
	}
}

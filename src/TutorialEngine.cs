using System.Collections.Generic;
using UnityEngine;

// Shows the steps of the tutorial that TutorialController runs
public class TutorialEngine : MonoBehaviour
{
	public static TutorialEngine Instance;

	// the mask of the tutorial over the screen
	public GameObject RectMask;

	// hint of each step: StepPanels[step - 1]
	public List<GameObject> StepPanels = new List<GameObject>();

	// false while the map is not where the current step needs it (set by MapController)
	public bool CanDo = true;

	public bool InProgress
	{
		get { return TutorialController.InProgress; }
	}

	public int CurrentStep
	{
		get { return TutorialController.Step; }
	}

	void Awake()
	{
		Instance = this;
	}

	// goes to the step (if it is not the current one) and shows or hides its hint
	public void SwitchMethods(int step, bool hide)
	{
		if (step != CurrentStep)
		{
			TutorialController.Instance.BeginStep(step);
		}
		if (hide)
		{
			HideStep();
		}
		else if (InProgress)
		{
			ShowStep(step);
		}
	}

	public void ShowStep(int step)
	{
		RectMask.SetActive(true);
		for (int i = 0; i < StepPanels.Count; i++)
		{
			StepPanels[i].SetActive(i == step - 1);
		}
	}

	public void HideStep()
	{
		RectMask.SetActive(false);
		for (int i = 0; i < StepPanels.Count; i++)
		{
			StepPanels[i].SetActive(false);
		}
	}

	// tap on the hint: in the battle it lets the paused battle go on, elsewhere it ends the current step
	public void Next()
	{
		if (!InProgress || !CanDo)
		{
			return;
		}
		if (MainController.InBattle)
		{
			HideStep();
			FightController.Instance.PauseHeroes(false);
			return;
		}
		TutorialController.Instance.FinishStep(CurrentStep);
	}
}

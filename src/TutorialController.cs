using UnityEngine;

// The tutorial a new player goes through: steps 1..LastStep, each ends with the action that src names
// (4 city window, 5 to battle, 6 the battle, 7 result closed, 8 hire window, 11 quest window, 12 start quest,
// 13 to battle, 14 windows closed, 15/24/28 hero card, 16 training, 19 league, 20 league joined, 21/22 league info, 29 to team).
// Every step left behind is sent to the server as SetTutorialStep(step), so it is not shown again.
public class TutorialController : MonoBehaviour
{
	public static TutorialController Instance;

	public static bool InProgress = false;

	// current step
	public static int Step = 0;

	// the last step of the tutorial
	public int LastStep = 29;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		OnlineBuffer.OnUserDataUpdate += OnUserDataUpdate;
	}

	// at login the tutorial goes on from the first step the server has not recorded
	private void OnUserDataUpdate(int status)
	{
		if (status != 0)
		{
			return;
		}
		int step = 1;
		while (step <= LastStep && OnlineBuffer.Instance.MyTutorials.ContainsKey(step))
		{
			step++;
		}
		InProgress = false;
		BeginStep(step);
	}

	public void BeginStep(int step)
	{
		// the step left behind is done
		if (InProgress && Step > 0 && Step < step)
		{
			ServerController.Instance.SetTutorialStep(Step);
		}

		Step = step;
		InProgress = step <= LastStep;

		if (TutorialEngine.Instance != null)
		{
			if (InProgress)
			{
				TutorialEngine.Instance.ShowStep(step);
			}
			else
			{
				TutorialEngine.Instance.HideStep();
			}
		}
	}

	public void FinishStep(int step)
	{
		if (InProgress && Step == step)
		{
			BeginStep(step + 1);
		}
	}
}

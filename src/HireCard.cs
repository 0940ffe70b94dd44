using UnityEngine;

// Card of a hire location in the hire window
public class HireCard : MonoBehaviour
{
	// location the heroes are hired at
	public int Location;

	public bool Press()
	{
		Interface.Instance.closeHireWindow();
		MainController.Instance.StartHire(Location);
		return true;
	}
}

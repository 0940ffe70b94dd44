using UnityEngine;

// The rush rating list (Interface.RushRatingWindow); a pressed row opens the actions panel beside it.
public class RushRatingWindow : MonoBehaviour
{
	public static RushRatingWindow Instance;

	public GameObject additionalPanel;

	void Awake()
	{
		Instance = this;
	}

	public void openAdditionalPanel(Transform pos)
	{
		additionalPanel.transform.position = pos.position;
		additionalPanel.SetActive(true);
	}

	public void closeAdditionalPanel()
	{
		additionalPanel.SetActive(false);
	}
}

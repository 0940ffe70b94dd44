/*
 * Switches among three button panels by edit mode, keeping one of them active, and remembers the
 * mode so GetEditMode can return it.
 */
using UnityEngine;

public class ClanAdminButtons : MonoBehaviour {

	public GameObject SimplePanel;
	public GameObject AdminPanel;
	public GameObject ElderPanel;

	private EditMode CurrentMode;

	// Use this for initialization
	void Start () {

	}

	public EditMode GetEditMode()
	{
		return CurrentMode;
	}
	
	/// <summary>
	/// A mode other than Simple, Admin or Elder is stored but leaves the panels as they were.
	/// </summary>
	public void SetMode (EditMode mode) {
		CurrentMode = mode;

		if(mode == EditMode.Simple)
		{
			SimplePanel.SetActive(true);
			AdminPanel.SetActive(false);
			ElderPanel.SetActive(false);
		}
		else if(mode == EditMode.Admin)
		{
			SimplePanel.SetActive(false);
			AdminPanel.SetActive(true);
			ElderPanel.SetActive(false);
		}
		else if(mode == EditMode.Elder)
		{
			SimplePanel.SetActive(false);
			AdminPanel.SetActive(false);
			ElderPanel.SetActive(true);
		}
	}
}

/*
 * Shows the one action button that matches a selected clan's join type: join for Open, request for
 * Invitations and a closed marker for Closed. With no clan, all three are hidden.
 */
using UnityEngine;

public class ClanManageButtons : MonoBehaviour {
	
	public GameObject JoinButton;
	public GameObject RequestButton;
	public GameObject ClosedButton;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetState(ClanInfo SelectedClan)
	{
		if( SelectedClan != null )
		{
			// A join type other than these three leaves all the buttons as they were.
			if(SelectedClan.GetJoinType() == JoinType.Open)
			{
				JoinButton.SetActive(true);
				RequestButton.SetActive(false);
				ClosedButton.SetActive(false);
			}
			else if(SelectedClan.GetJoinType() == JoinType.Invitations)
			{
				RequestButton.SetActive(true);
				JoinButton.SetActive(false);
				ClosedButton.SetActive(false);
			}
			else if(SelectedClan.GetJoinType() == JoinType.Closed)
			{
				RequestButton.SetActive(false);
				JoinButton.SetActive(false);
				ClosedButton.SetActive(true);
			}
		}
		else
		{
			RequestButton.SetActive(false);
			JoinButton.SetActive(false);
			ClosedButton.SetActive(false);
		}
	}
}

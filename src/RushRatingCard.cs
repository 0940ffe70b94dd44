/*
 * Holds one rush leaderboard row's text fields and user id, and OnPress toggles RushRatingWindow's
 * shared detail panel, opening it at this card's down anchor.
 */
using UnityEngine;
using UnityEngine.UI;

public class RushRatingCard : MonoBehaviour
{
	public Text rank;
	public Text level;
	public Text name;
	public Text attacker_rating;
	public Text week_grabbed;
	public Text total_grabbed;
	public int userID;
	public Image clan;
	public Transform down;
	
	public void OnPress()
	{
		Debug.Log("press");
		if (RushRatingWindow.Instance.additionalPanel.activeSelf)
		{
			RushRatingWindow.Instance.closeAdditionalPanel();
		}
		else
		{
			RushRatingWindow.Instance.openAdditionalPanel(down);
		}
	}
}

/*
 * Holds one leaderboard row's text fields and user id, and OnPress toggles RatingWindow's single
 * shared detail panel, opening it at this card's down anchor.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingCard : MonoBehaviour
{
	public Text rank;
	public Text level;
	public Text name;
	public Text hero_level;
	public Text total;
	public Text glory;
	public Text attacker_rating;
	public Text week_grabbed;
	public Text total_grabbed;
	public int userID;
	public Image clan;
	public Transform down;
	
	public void OnPress()
	{
		Debug.Log("press");
		if (RatingWindow.Instance.additionalPanel.activeSelf)
		{
			RatingWindow.Instance.closeAdditionalPanel();
		}
		else
		{
			RatingWindow.Instance.openAdditionalPanel(down);
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

// The rush rating list (Interface.RushRatingWindow): a card per player of the server's list; a pressed row opens the
// actions panel beside it.
public class RushRatingWindow : MonoBehaviour
{
	public static RushRatingWindow Instance;

	public GameObject additionalPanel;

	// the card of a row (RushRatingCard) and the list that holds the cards
	public GameObject CardPrefab;
	public Transform Content;

	private List<RushRatingCard> cards = new List<RushRatingCard>();

	void Awake()
	{
		Instance = this;
	}

	// the players in the server's order (rank = place); cards are made as the list grows, the spare ones hidden
	public void getUsers(SimpleJSON.JSONNode users)
	{
		for (int i = 0; i < users.Count; i++)
		{
			if (i == cards.Count)
			{
				GameObject card = Instantiate(CardPrefab, Content);
				cards.Add(card.GetComponent<RushRatingCard>());
			}
			SimpleJSON.JSONNode user = users[i];
			RushRatingCard row = cards[i];
			row.gameObject.SetActive(true);
			row.rank.text = (i + 1).ToString();
			row.name.text = user["name"];
			row.level.text = user["level"];
			row.attacker_rating.text = user["attacker_rating"];
			row.week_grabbed.text = user["week_grabbed"];
			row.total_grabbed.text = user["total_grabbed"];
			row.userID = user["id"].AsInt;
			row.clan.gameObject.SetActive(user["clan_country"] != null);
			if (user["clan_country"] != null)
			{
				row.clan.sprite = Storage.Instance.GetCountryIcon(user["clan_country"].AsInt);
			}
		}
		for (int i = users.Count; i < cards.Count; i++)
		{
			cards[i].gameObject.SetActive(false);
		}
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

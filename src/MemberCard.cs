/*
 * Fills one row of the league standings for the member at Index. It shows rank, name, wins,
 * losses, rating, a marker when the member has fought, and a medal for the top three places. The
 * player's own row gets a separate style.
 */
using UnityEngine.UI;
using UnityEngine;

public class MemberCard : ListMember {

	public Text  RankLabel;
	public Text  NameLabel;
	public Text  WinLabel;
	public Text  LooseLabel;
	public Text  RatingLabel;

	public Image RankIcon;
	public GameObject FightStatus;

	private Member CurrentMember;

	public override void UpdateInfo()
	{
		int count = LeagueController.Instance.GetMemberCount();
		CurrentMember = LeagueController.Instance.getMember(Index);

		// A missing member leaves the row's previous contents in place.
		if (CurrentMember != null)
		{
			if(CurrentMember.PlayerID == Player.Instance.PlayerID)
			{
				SetType((int)ListMemberTypes.listYou);
			}
			else
			{
				SetType((int)ListMemberTypes.listEnemy);
			}



	
			RankLabel.text = (Index + 1).ToString();

			// An empty name keeps the label's previous text.
			if(CurrentMember.Name.Length > 0)
			{
				NameLabel.text = CurrentMember.Name.ToUpper();
			}

			WinLabel.text = CurrentMember.Wins.ToString();
			LooseLabel.text = CurrentMember.Losses.ToString();
			RatingLabel.text = CurrentMember.Rating.ToString();


			if (CurrentMember.FightPerformed > 0)
			{
				FightStatus.SetActive(true);
			}
			else
			{
				FightStatus.SetActive(false);
			}

			// Only ranks 1 to 3 show a medal. If no icon is found for one of those ranks, the
			// medal keeps its earlier state.
			int rank = Index + 1;

			//Update Rank Symbol
			if (rank >= 1 && rank <= 3)
			{
				Sprite mark = LeagueController.Instance.getRankIcon(rank);

				if (mark != null)
				{
					RankIcon.sprite = mark;
					RankIcon.gameObject.SetActive(true);
					RankIcon.SetNativeSize();
				}
			}
			else
				RankIcon.gameObject.SetActive(false);


		}

	



	}


}

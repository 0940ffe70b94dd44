/*
 * Fills one row of the clan member list from ClanController using the card's list Index, and hides
 * the row when no member exists at that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanMemberCard : ListMember {

	public Text RankLabel;
	public Image LeagueIcon;
	public Text LevelLabel;
	public Text NameLabel;
	public Text LastWins;
	public Text TotalWins;
	public Text GloryLabel;
	public Text ClanRankLabel;
	public ClanMember CurrentMember;
	/// <summary>
	/// Player ID of the member shown, returned by GetID; it keeps its last value when the row is
	/// hidden.
	/// </summary>
	private int MemberID;
		

	public int GetID()
	{
		return MemberID;
	}
	
	public override void UpdateInfo()
	{
		int count = ClanController.Instance.GetMemberCount();
		CurrentMember = ClanController.Instance.getMember(Index); 
		if(CurrentMember == null)
		{
			gameObject.SetActive(false);
			return;
		}
		MemberID = CurrentMember.PlayerID;

		if(CurrentMember != null)
		{
			// Card type 2 marks the local player's own row; every other row uses type 0.
			if(CurrentMember.PlayerID == Player.Instance.PlayerID)
			{
				SetType(2);
			}
			else
			{
				SetType(0);
			}

			// The rank shown is one-based, so Index 0 displays "1".
			RankLabel.text = (Index+1).ToString();
			NameLabel.text = CurrentMember.Name.ToUpper();
			LevelLabel.text = CurrentMember.PublicData.Level.ToString();
			LastWins.text = CurrentMember.LastWins.ToString();
			TotalWins.text = ""+CurrentMember.PublicData.TeamPower;
			GloryLabel.text = CurrentMember.PublicData.Glory.ToString();
			LastWins.text = ""+CurrentMember.PublicData.TeamLevel;
			ClanRankLabel.text = ClanController.Instance.getClanRankName(CurrentMember.Rank).ToUpper();

			LeagueStat league_stat = BalanceController.Instance.GetLeague(CurrentMember.PublicData.LeagueID);
			// When the league lookup returns null, the icon keeps its previous sprite.
			if(league_stat != null)
			{
				Sprite IconSprite = Storage.Instance.GetLeagueIcon((int)league_stat.ID);
				LeagueIcon.sprite = IconSprite;
				LeagueIcon.SetNativeSize();
			}
		}
	}
}

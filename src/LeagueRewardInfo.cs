/*
 * A reward row in the league info list. SetParameters stores rank, gold and crystals, and
 * UpdateInfo writes them to the labels and picks the rank icon.
 */
using UnityEngine.UI;
using UnityEngine;

public class LeagueRewardInfo : ListMember {

	public Text Reward1;
	public Text Reward2;
	public Image RankIcon;

	private int Rank;
	private int Gold;
	private int Crystals;

	public Text TempRank;

	// Use this for initialization
	void Start () {
	

	}

	public void SetParameters(int rank, int gold, int crystals)
	{
		Rank = rank;
		Gold = gold;
		Crystals = crystals;

	}
	public override void UpdateInfo()
	{
		this.Reward1.text = Gold.ToString();
		this.Reward2.text = Crystals.ToString();
		this.TempRank.text = Rank.ToString();

		int rank = Rank;
		// Ranks above 4 share the rank-4 icon, so rank 7 uses icon 4.
		if (rank > 4)
			rank = 4;

		Sprite icon = Storage.Instance.getRankIcon(rank);
		if(icon != null)
		{
			RankIcon.sprite = icon;
			RankIcon.SetNativeSize();
		}
	}
}

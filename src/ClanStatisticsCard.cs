/*
 * Fills one row of the clan ranking from ClanController's statistics at the card's Index, and
 * keeps that clan in CurrentClan for the list's selection handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanStatisticsCard : ListMember {

	public Text RankLabel;
	public Image CountryIcon;
	public Text LevelLabel;
	public Text NameLabel;
	public Text RegionsLabel;
	public Text MembersLabel;
	public Text GloryLabel;
	public Text totalLabel;
	
	public ClanInfo CurrentClan;

	public override void UpdateInfo() {
		int rank = Index;
		ClanInfo clan = ClanController.Instance.getClanStatistics(rank);
		// With no clan at that index, the card keeps its previous text and clan; Index 0 is shown
		// as rank 1.
		if (clan != null) {
			CurrentClan = clan;
			RankLabel.text = (rank + 1).ToString();
			LevelLabel.text = clan.Level.ToString();
			NameLabel.text = clan.Name.ToUpper();
			RegionsLabel.text = clan.Regions.ToString();
			MembersLabel.text = clan.MembersCount.ToString();
			GloryLabel.text = clan.Glory.ToString();
			totalLabel.text = clan.Total.ToString();

			Sprite country = Storage.Instance.GetCountryIcon(clan.Country);
			if (country != null) {
				CountryIcon.sprite = country;
				CountryIcon.SetNativeSize();
			}
		}
	}
}

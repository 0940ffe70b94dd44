/*
 * Fills one row of the clan search results from ClanController using Index. It keeps the shown
 * ClanInfo in CurrentClan, which ClanSearchWindow reads when the row is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanSearchCard : ListMember {

	public Text RankLabel;
	public Image CountryIcon;
	public Text LevelLabel;
	public Text NameLabel;
	public Text StatusLabel;
	public Text MinGloryLabel;
	public Text MembersLabel;
	public Text GloryLabel;
	public ClanInfo CurrentClan;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public override void UpdateInfo()
	{
		int index = Index;
		ClanInfo clan = ClanController.Instance.getClanInfo(index);

		// A null clan leaves the row's labels and CurrentClan holding their previous contents.
		if(clan != null)
		{
			CurrentClan = clan;
			RankLabel.text = (index+1).ToString();
			LevelLabel.text = clan.Level.ToString();
			NameLabel.text = clan.Name.ToUpper();
			StatusLabel.text = ClanController.Instance.GetTypeText(clan.GetJoinType());
			MinGloryLabel.text = clan.MinGlory.ToString();
			MembersLabel.text = clan.MembersCount.ToString();
			GloryLabel.text = clan.Glory.ToString();
			Sprite IconSprite = Storage.Instance.GetCountryIcon(clan.Country);
			// A missing country icon leaves the previous sprite in place.
			if(IconSprite != null)
			{
				CountryIcon.sprite = IconSprite;
				CountryIcon.SetNativeSize();
			}
		}
	}
}

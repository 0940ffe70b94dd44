/*
 * Fills one league badge from its Type: the icon, the upper-cased name run through MakeEnter, and
 * the minimum rating shown as text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueMark : MonoBehaviour {

	public Image LeagueIcon;
	public TextMeshProUGUI LeagueName;
	public Text  Reward;
	public int Type;

	public void UpdateInfo()
	{

		LeagueStat league = BalanceController.Instance.GetLeague(Type);

		Sprite icon = Storage.Instance.GetLeagueIcon(Type);

		if (icon != null)
		{
			LeagueIcon.sprite = icon;
			LeagueIcon.SetNativeSize();
		}
		string league_name = TextController.Instance.getText(league.Name);
		league_name = TextController.MakeEnter(league_name);
		TextController.Instance.SetText(LeagueName, league_name.ToUpper(), TextController.TextParams.NONE);

		int min_rating = (int)league.min_rating;
		// A negative minimum rating is shown as 0.
		if (min_rating <0)
			min_rating = 0;

		Reward.text = min_rating.ToString();

	}

}

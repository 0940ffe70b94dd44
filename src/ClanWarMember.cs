/*
 * Draws one clan war row from ClanWarController's member at Index, styling it by whether it is the
 * player, a clanmate or an enemy, and marking the top three ranks with league icons. Selecting the
 * row shows ClanWarList's profile button at its position.
 */
using UnityEngine;
using UnityEngine.UI;


public class ClanWarMember : ListMember {

	public Text RankLabel;
	public Text NameLabel;
	public Text WinLabel;
	public Text LooseLabel;
	public Text RatingLabel;
	public Image RankIcon;
	public Sprite GreenSprite;

	ClanMember CurrentMember;

	public override void SetType(int i) {
		// Types up to listFriend use the base styling; listYou swaps in GreenSprite here, and any
		// other higher value changes nothing.
		if(i <= (int)ListMemberTypes.listFriend) {
			base.SetType(i);
		} else if(i == (int)ListMemberTypes.listYou) {
			BackImage.sprite = GreenSprite;
			currentType = (int)ListMemberTypes.listYou;
		}
	}
	public override void MakeSelected() {
		base.MakeSelected();
		ClanWarList.Instance.ShowProfileButton(CurrentMember, transform.position);
	}
	public override void UpdateInfo () {
		CurrentMember = ClanWarController.Instance.getMember(Index);
		if (CurrentMember != null) {

			
			if(CurrentMember.PlayerID == ServerController.UserID) {
				SetType((int)ListMemberTypes.listYou);
			} else if(CurrentMember.ClanID == ClanController.Instance.ClanID) {
				SetType((int)ListMemberTypes.listFriend);
			} else {
				SetType((int)ListMemberTypes.listEnemy);
			}

			RankLabel.text = (Index + 1).ToString();
			NameLabel.text = CurrentMember.Name.ToUpper();
			WinLabel.text = string.Empty + CurrentMember.ClanWarWins;
			LooseLabel.text = string.Empty + CurrentMember.ClanWarLooses;
			RatingLabel.text = string.Empty + CurrentMember.Rating;
			
			int rank = Index + 1;
			// Only ranks 1 to 3 get an icon; if none is found, the icon keeps its previous state.
			if(rank >= 1 && rank <= 3) {
				Sprite icon = LeagueController.Instance.getRankIcon(rank);
				if(icon!=null) {
					RankIcon.sprite = icon;
					RankIcon.gameObject.SetActive(true);
					RankIcon.SetNativeSize();
				}
			} else {
				RankIcon.gameObject.SetActive(false);
			}
			
		}
	}
}

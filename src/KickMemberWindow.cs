/*
 * Fills the kick confirmation panel with a member's public data; Awake makes the newest instance
 * the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class KickMemberWindow : MonoBehaviour {

	public Text HeroName;
	public Text level;
	public Text heroes;
	public Text glory;
	public Image clanIcon;
	public static KickMemberWindow Instance;

	void Awake() {
		Instance = this;
	}

	public void SetData(ClanMember member) {
		HeroName.text = member.PublicData.UserName;
		level.text = member.PublicData.Level.ToString();
		glory.text = member.PublicData.Glory.ToString();
		heroes.text = member.PublicData.Expirience.ToString();
		clanIcon.sprite = Storage.Instance.getProfile(member.PublicData.FactionID);
		
        // These assignments replace the ones above, so level and glory are set again and heroes
        // ends up showing TeamPower.
        HeroName.text = member.PublicData.UserName;
        level.text = string.Empty + member.PublicData.Level;
        glory.text = string.Empty + member.PublicData.Glory;
        heroes.text = string.Empty + member.PublicData.TeamPower;
  
	}
}

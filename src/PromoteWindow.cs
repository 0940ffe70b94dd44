/*
 * Confirmation panel for promoting a member: SetData shows the member and keeps it, and setMajor
 * sends the promotion by DynamicID and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoteWindow : MonoBehaviour {

	public Text HeroName;
	public Text level;
	public Text heroes;
	public Text glory;
	public Image clanIcon;
    public static PromoteWindow Instance;

    ClanMember currentMember;

    void Awake() {
        Instance = this;
    }

    public void SetData(ClanMember member) {
        HeroName.text = member.PublicData.UserName;
        level.text = string.Empty + member.PublicData.Level;
        glory.text = string.Empty + member.PublicData.Glory;
        heroes.text = string.Empty + member.PublicData.TeamPower;
        currentMember = member;
    }

    public void setMajor() {
        // SetData must run first, since currentMember is only set there.
        ServerController.Instance.PromoteClanMember(currentMember.DynamicID);
        Interface.Instance.ClosePromoteWindow();
    }
}

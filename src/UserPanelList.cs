/*
 * Fills a raid member's panel. It picks the clan or personal member table, looks the user up by
 * ID, writes the name and shows one mini icon per unit, hiding the icons left over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Shows the units that one raid member brings (opened from a raid member card).
public class UserPanelList : MonoBehaviour
{
	public Text userName;
	public Image[] heroIcons = new Image[0];

	public void setUsers(bool isClan, int userID)
	{
		Dictionary<int, PersonalRaidUser> members = isClan ? OnlineBuffer.Instance.RaidsClanMembers : OnlineBuffer.Instance.RaidsPersonalMembers;
		PersonalRaidUser user;
		// An ID missing from the chosen table leaves the panel exactly as it was.
		if (!members.TryGetValue(userID, out user))
		{
			return;
		}
		userName.text = user.User.UserName;
		Hero[] units = user.GetAllUnits();
		for (int i = 0; i < heroIcons.Length; i++)
		{
			heroIcons[i].gameObject.SetActive(i < units.Length);
			if (i < units.Length)
			{
				heroIcons[i].sprite = Storage.Instance.GetHeroMiniIcon(units[i].BasicClass);
			}
		}
	}
}

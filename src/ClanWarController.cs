using System;
using System.Collections.Generic;
using UnityEngine;

// The clan war of the player's clan: both clans, their members, fights and scores.
// ServerController fills the fields from the reply and calls UpdateData.
public class ClanWarController : MonoBehaviour
{
	public static ClanWarController Instance;

	public static Action OnDataUpdate;

	public ClanInfo Clan1 = new ClanInfo();
	public ClanInfo Clan2 = new ClanInfo();
	public List<ClanMember> Clan1MemberList = new List<ClanMember>();
	public List<ClanMember> Clan2MemberList = new List<ClanMember>();
	// fights made by the members of each clan, and the clans' scores
	public int Clan1Fights;
	public int Clan2Fights;
	public int Clan1Score;
	public int Clan2Score;
	// Enums.WarState
	public int Phase;

	// the members of both clans, best first (ClanWarComparer)
	private List<ClanMember> AllMembers = new List<ClanMember>();

	void Awake()
	{
		if (Instance == null)
			Instance = this;
	}

	public int ClanID1
	{
		get { return Clan1 != null ? Clan1.ClanID : 0; }
	}

	public int ClanID2
	{
		get { return Clan2 != null ? Clan2.ClanID : 0; }
	}

	// after the server's data: rebuilds the standings and tells the windows
	public void UpdateData()
	{
		AllMembers = new List<ClanMember>();
		AllMembers.AddRange(Clan1MemberList);
		AllMembers.AddRange(Clan2MemberList);
		AllMembers.Sort(new ClanWarComparer());
		if (OnDataUpdate != null)
			OnDataUpdate();
	}

	public int GetMemberCount()
	{
		return AllMembers.Count;
	}

	public ClanMember getMember(int index)
	{
		return index >= 0 && index < AllMembers.Count ? AllMembers[index] : null;
	}

	// fights the player made in this war
	public int GetBattlesPlayed()
	{
		foreach (ClanMember member in AllMembers)
		{
			if (member.PlayerID == ServerController.UserID)
				return member.ClanWarWins + member.ClanWarLooses;
		}
		return 0;
	}

	// every member may fight each other member of the war once (as ClanWarList counts the clans' fights)
	public int GetPlayerBattlesMax()
	{
		return Clan1MemberList.Count + Clan2MemberList.Count - 1;
	}

	// the player's clan is in a war
	public bool IsHasClanWarNow()
	{
		int clanID = ClanController.Instance.ClanID;
		return clanID > 0 && (clanID == ClanID1 || clanID == ClanID2);
	}

	public bool isWarStarted()
	{
		return IsHasClanWarNow() && Phase == (int)Enums.WarState.Started;
	}
}

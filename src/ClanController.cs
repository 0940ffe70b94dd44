using System;
using System.Collections.Generic;
using UnityEngine;

// The player's clan, the clan lists from the server (search, top list, members) and the rules of the clan actions.
// ServerController puts the replies in with SetMyClan, SetSearchList, SetTopList and SetMembers.
public class ClanController : MonoBehaviour
{
	public static ClanController Instance;

	public static bool Joined = false;
	// the player's rank in the clan: 1 member, 2 elder, 3 co-leader, 4 leader
	public static int CurrentRank = 0;
	// Open, Invitations, Closed
	public static int JoinTypesCount = 3;

	public static Action OnMembersUpdate;
	public static Action OnSearchUpdate;
	public static Action OnTopListUpdate;

	// income of the clan war regions per hour
	public int IncomeHourGold;
	public int IncomeHourCrystal;

	public ClanViewType ViewMode { get; private set; }
	// the other clan the clan window shows
	public ClanInfo PreviewClan { get; private set; }

	private ClanInfo CurrentClan;
	private List<ClanInfo> SearchList = new List<ClanInfo>();
	private List<ClanInfo> TopList = new List<ClanInfo>();
	// members of the last clan asked for
	private List<ClanMember> Members = new List<ClanMember>();

	void Awake()
	{
		if (Instance == null)
			Instance = this;
	}

	#region the player's clan

	public int ClanID
	{
		get { return CurrentClan != null ? CurrentClan.ClanID : 0; }
	}

	public string ClanName
	{
		get { return CurrentClan != null ? CurrentClan.Name : string.Empty; }
	}

	public string Description
	{
		get { return CurrentClan != null ? CurrentClan.Description : string.Empty; }
		set { if (CurrentClan != null) CurrentClan.Description = value; }
	}

	public int MinGlory
	{
		get { return CurrentClan != null ? CurrentClan.MinGlory : 0; }
	}

	public int JoinType
	{
		get { return CurrentClan != null ? CurrentClan.JoinType : 0; }
	}

	public int CountryID
	{
		get { return CurrentClan != null ? CurrentClan.Country : 0; }
	}

	public ClanInfo getCurrentClan()
	{
		return ClanID > 0 ? CurrentClan : null;
	}

	// the player joined, created or left (clan null) a clan
	public void SetMyClan(ClanInfo clan, int rank)
	{
		CurrentClan = clan;
		CurrentRank = rank;
		UpdateClan();
	}

	public void UpdateClan()
	{
		Joined = ClanID > 0;
		if (!Joined)
			CurrentRank = 0;
	}

	#endregion

	#region view

	public void SetVievMode(ClanViewType mode)
	{
		ViewMode = mode;
	}

	public void SetPreviewClan(ClanInfo clan)
	{
		PreviewClan = clan;
	}

	#endregion

	#region lists

	public void SetSearchList(List<ClanInfo> clans)
	{
		SearchList = clans;
		SearchList.Sort(new ClanComparer());
		if (OnSearchUpdate != null)
			OnSearchUpdate();
	}

	public void SetTopList(List<ClanInfo> clans)
	{
		TopList = clans;
		TopList.Sort(new ClanComparer());
		if (OnTopListUpdate != null)
			OnTopListUpdate();
	}

	// the members of a clan: the player's own one refreshes its info and rank, another one is the preview clan
	public void SetMembers(ClanInfo clan, List<ClanMember> members)
	{
		Members = members;
		Members.Sort(new ClanMemberComparer());
		if (clan.ClanID == ClanID)
		{
			CurrentClan = clan;
			foreach (ClanMember member in Members)
			{
				if (member.PlayerID == Player.Instance.PlayerID)
					CurrentRank = member.Rank;
			}
		}
		else
		{
			PreviewClan = clan;
		}
		if (OnMembersUpdate != null)
			OnMembersUpdate();
	}

	public int getSearchCount()
	{
		return SearchList.Count;
	}

	public ClanInfo getClanInfo(int index)
	{
		return index >= 0 && index < SearchList.Count ? SearchList[index] : null;
	}

	public int getStatisticCount()
	{
		return TopList.Count;
	}

	public ClanInfo getClanStatistics(int index)
	{
		return index >= 0 && index < TopList.Count ? TopList[index] : null;
	}

	public int GetMemberCount()
	{
		return Members.Count;
	}

	public ClanMember getMember(int index)
	{
		return index >= 0 && index < Members.Count ? Members[index] : null;
	}

	#endregion

	#region texts

	public string GetTypeText(global::JoinType type)
	{
		if (type == global::JoinType.All)
			return "ALL";
		return TextController.Instance.getText("Label_JoinType" + (int)type);
	}

	public string getClanRankName(int rank)
	{
		Enums.LabelType label = Enums.LabelType.Label_Member;
		if (rank == 2)
			label = Enums.LabelType.Label_Elder;
		else if (rank == 3)
			label = Enums.LabelType.Label_CoLeader;
		else if (rank == 4)
			label = Enums.LabelType.Label_Leader;
		return TextController.Instance.getText(label.ToString());
	}

	#endregion

	#region rules (false gives the text key of the reason)

	public bool CanJoinThisClan(ClanInfo clan, out string message)
	{
		message = string.Empty;
		if (ClanID > 0)
		{
			message = "msg.clan.1"; // already in a clan
			return false;
		}
		if (clan == null || clan.ClanID <= 0 || clan.GetJoinType() == global::JoinType.Closed)
		{
			message = "msg.clan.4"; // the clan is closed
			return false;
		}
		if (Player.Instance.Glory < clan.MinGlory)
		{
			message = "msg.clan.2"; // too little glory
			return false;
		}
		ClanLevelInfo level = Storage.Instance.GetClanLevel(clan.Level);
		if (level != null && clan.MembersCount >= level.max_members)
		{
			message = "msg.clan.3"; // the clan is full
			return false;
		}
		return true;
	}

	public bool CanLeaveClan(ClanInfo clan, out string message)
	{
		message = string.Empty;
		if (clan == null || ClanID <= 0)
		{
			message = "msg.clan.8"; // not in a clan
			return false;
		}
		if (CurrentRank == 4 && clan.MembersCount > 1)
		{
			message = "msg.clan.5"; // the leader hands the clan over first
			return false;
		}
		return true;
	}

	// the member's rank may go up (the menu with all the actions)
	public bool CanUpDown(ClanMember member, out string message)
	{
		return CanPromote(member, out message);
	}

	// the leader promotes anyone (a co-leader becomes leader), a co-leader makes members elders
	public bool CanPromote(ClanMember member, out string message)
	{
		if (!CanManage(member, out message))
			return false;
		if (CurrentRank == 4 || member.Rank + 1 < CurrentRank)
			return true;
		message = "msg.clan.6"; // no right
		return false;
	}

	public bool CanDemote(ClanMember member, out string message)
	{
		if (!CanManage(member, out message))
			return false;
		if (CurrentRank >= 3 && member.Rank > 1)
			return true;
		message = "msg.clan.6";
		return false;
	}

	public bool CanKick(ClanMember member, out string message)
	{
		if (!CanManage(member, out message))
			return false;
		if (CurrentRank >= 3)
			return true;
		message = "msg.clan.6";
		return false;
	}

	// another member of the player's clan with a lower rank
	private bool CanManage(ClanMember member, out string message)
	{
		message = string.Empty;
		if (member != null && member.PlayerID == Player.Instance.PlayerID)
		{
			message = "msg.clan.7"; // not on yourself
			return false;
		}
		if (member == null || ClanID <= 0 || member.ClanID != ClanID || member.Rank >= CurrentRank)
		{
			message = "msg.clan.6";
			return false;
		}
		return true;
	}

	#endregion
}

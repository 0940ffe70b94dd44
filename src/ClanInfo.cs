/*
 * A serializable clan record, plus a comparer that orders clans by Glory from highest to lowest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ClanInfo {

	public int ClanID;
	public string Name = string.Empty;
	public string Description = string.Empty;
	public int Rank;
	public int Country;
	public int Level;
	public int JoinType;
	public int MinGlory;
	public int MembersCount;
	public int Glory;
	public int Regions;
	public int Experience;
	public int Total;

	public ClanInfo() {
		
	}

	/// <summary>
	/// Casts the raw JoinType int with no range check.
	/// </summary>
	public JoinType GetJoinType() {
		return (JoinType)this.JoinType;
	}

	/// <summary>
	/// Resets every field to 0 or an empty string so the same instance can be reused.
	/// </summary>
	public void Clear() {
		ClanID = 0;
		Rank = 0;
		Country = 0;
		Level = 0;
		Name = string.Empty;
		Description = string.Empty;
		this.JoinType = 0;
		MinGlory = 0;
		MembersCount = 0;
		Glory = 0;
		Regions = 0;
		Experience = 0;
		Total = 0;
	}
}

public class ClanComparer : IComparer<ClanInfo>
{
	public ClanComparer() {
	}
	
	/// <summary>
	/// The parameters are swapped from the usual order, so sorting gives descending Glory, and a
	/// clan with Glory 300 comes before one with 120. Equal Glory returns 0.
	/// </summary>
	public int Compare(ClanInfo m2, ClanInfo m1) {
		if (m1.Glory > m2.Glory) return 1;
		if (m1.Glory < m2.Glory) return -1;
		
		return 0;
	}	
}

/*
 * A clan member record that adds clan and clan-war stats to Member, plus a comparer that sorts
 * members by PublicData.Level from highest to lowest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class ClanMember : Member {
	
	public int LastWins;
	public int JoinTime;
	public int ClanID;

	public int DynamicID;
	public int ClanWarWins;
	public int ClanWarLooses;

	public ClanMember() {
	}
}

public class ClanMemberComparer : IComparer<ClanMember>
{
	public ClanMemberComparer() {
	}
	
	/// <summary>
	/// Because the arguments are reversed, a member at level 10 sorts before one at level 7.
	/// </summary>
	public int Compare(ClanMember m2, ClanMember m1) {
		//it is needet to sort descending
		if (m1.PublicData.Level > m2.PublicData.Level) return 1;
		if (m1.PublicData.Level < m2.PublicData.Level) return -1;
		
		return 0;
	}	
}

using System.Collections.Generic;

// Sorts battle statistics by the damage missed, largest first (the report measures every bar against the first).
public class MissComparer : IComparer<BattleStatistic>
{
	public int Compare(BattleStatistic s1, BattleStatistic s2)
	{
		return s2.MyMiss.CompareTo(s1.MyMiss);
	}
}

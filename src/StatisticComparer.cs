using System.Collections.Generic;

// Sorts battle statistics by the damage dealt, largest first (the report measures every bar against the first).
public class StatisticComparer : IComparer<BattleStatistic>
{
	public int Compare(BattleStatistic s1, BattleStatistic s2)
	{
		return s2.Damage.CompareTo(s1.Damage);
	}
}

using System.Collections.Generic;

// Sorts battle statistics by the sum of damage dealt, taken and missed, largest first (the report measures every bar against the first).
public class TotalComparer : IComparer<BattleStatistic>
{
	public int Compare(BattleStatistic s1, BattleStatistic s2)
	{
		return (s2.Damage + s2.DamageTaken + s2.MyMiss).CompareTo(s1.Damage + s1.DamageTaken + s1.MyMiss);
	}
}

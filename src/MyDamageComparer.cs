using System.Collections.Generic;

// Sorts battle statistics by the damage taken, largest first (the report measures every bar against the first).
public class MyDamageComparer : IComparer<BattleStatistic>
{
	public int Compare(BattleStatistic s1, BattleStatistic s2)
	{
		return s2.DamageTaken.CompareTo(s1.DamageTaken);
	}
}

using System.Collections.Generic;

// Orders heroes by their power, weakest first (the last one is the strongest: BattleInterface's 100 % star mark).
// The same comparer is Hero.StarsComparer and FightController.StarsComparer.
public class ComparerForStars : IComparer<Hero>
{
	public int Compare(Hero x, Hero y)
	{
		int result = x.GetPowerHero().CompareTo(y.GetPowerHero());
		if (result == 0)
		{
			result = x.ID.CompareTo(y.ID);
		}
		return result;
	}
}

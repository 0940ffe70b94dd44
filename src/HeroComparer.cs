using System.Collections.Generic;

// Order of Player.AllHeroes: the team first (they fill the first slots of the team bar),
// then by rarity and level, highest first, then by ID.
public class HeroComparer : IComparer<Hero>
{
	public int Compare(Hero x, Hero y)
	{
		if (x.isChoosen != y.isChoosen)
		{
			return x.isChoosen ? -1 : 1;
		}
		if (x.RareLevel != y.RareLevel)
		{
			return y.RareLevel.CompareTo(x.RareLevel);
		}
		if (x.Level != y.Level)
		{
			return y.Level.CompareTo(x.Level);
		}
		return x.ID.CompareTo(y.ID);
	}
}

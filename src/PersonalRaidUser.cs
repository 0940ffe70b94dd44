using System.Collections.Generic;

// A raid member and the units that member brings to the raid.
[System.Serializable]
public class PersonalRaidUser
{
	public RushUser User = new RushUser();
	private List<Hero> Units = new List<Hero>();

	public void SetAllUnits(List<Hero> units)
	{
		Units = new List<Hero>(units);
	}

	public Hero[] GetAllUnits()
	{
		return Units.ToArray();
	}

	public Hero getUnit(int index)
	{
		return Units[index];
	}

	public void setUser(RushUser user)
	{
		User = user;
	}
}

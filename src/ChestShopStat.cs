using System;

// A chest of the chest shop: its price and what it drops for which player levels (sorted by level).
[Serializable]
public class ChestShopStat
{
	public int chestCost;
	public ChestDrop[] chestDrop = new ChestDrop[0];

	public int getDropLevel(int index)
	{
		return chestDrop[index].item_level;
	}

	public string getDropCount(int index)
	{
		return chestDrop[index].item_count.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	// items of item_level, item_count of them, for players of level_from..level_to
	[Serializable]
	public class ChestDrop
	{
		public int level_from;
		public int level_to;
		public int item_level;
		public float item_count;
	}
}

// The sell price part of a hero rarity.
[System.Serializable]
public class RarePrice
{
	public int rarity;
	public int bonus_sell;
}

// The sell price part of a hero level.
[System.Serializable]
public class LevelPrice
{
	public int level;
	public int bonus_sell;
}

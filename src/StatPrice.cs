// The sell price part of a hero whose stat sum lies in [stat_sum_min, stat_sum_max].
[System.Serializable]
public class StatPrice
{
	public int stat_sum_min;
	public int stat_sum_max;
	public int bonus_sell;
}

using System.Collections.Generic;
using UnityEngine;

// Keeps the statistics of the last battle; it outlives the battle scene, so the report and the city result read them.
public class BattleController : MonoBehaviour
{
	public static BattleController Instance;

	public List<BattleStatistic> MyAnalytics = new List<BattleStatistic>();
	public List<BattleStatistic> EnemyAnalytics = new List<BattleStatistic>();

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
		}
	}

	public void ResetAnalitics()
	{
		MyAnalytics.Clear();
		EnemyAnalytics.Clear();
	}

	// team 0 = the player's side, else the enemy's
	public void AddAnalytic(BattleStatistic stat, int team)
	{
		if (team == 0)
		{
			MyAnalytics.Add(stat);
		}
		else
		{
			EnemyAnalytics.Add(stat);
		}
	}

	public BattleStatistic GetAnalytic(int index, int team)
	{
		List<BattleStatistic> list = team == 0 ? MyAnalytics : EnemyAnalytics;
		if (index < 0 || index >= list.Count)
		{
			return null;
		}
		return list[index];
	}

	// Orders both sides by their whole part in the battle, largest first.
	public void SortHeroes()
	{
		MyAnalytics.Sort(new TotalComparer());
		EnemyAnalytics.Sort(new TotalComparer());
	}
}

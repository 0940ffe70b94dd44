using System.Collections.Generic;
using UnityEngine;

// The game services wrapper (sign-in and achievements). It signs in at the start through Social.localUser, which
// here is signed out unless the start signed an account in; achievements are only recorded while signed in.
public class GameServiceController : MonoBehaviour
{
	public static GameServiceController _instance;

	public bool isLoginIn = false;
	public AchievementManager manager = new AchievementManager();

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void Start()
	{
		Social.localUser.Authenticate(success => isLoginIn = success);
	}

	// reports achievement progress to the services
	[System.Serializable]
	public class AchievementManager
	{
		public Dictionary<AchievmentType, int> Reported = new Dictionary<AchievmentType, int>();

		public void UpdateAchievement(AchievmentType type)
		{
			UpdateAchievement(type, 1);
		}

		public void UpdateAchievement(AchievmentType type, int amount)
		{
			if (_instance == null || !_instance.isLoginIn)
			{
				Debug.Log("Game services signed out: achievement " + type + " not reported");
				return;
			}
			int value;
			Reported.TryGetValue(type, out value);
			Reported[type] = value + amount;
		}
	}
}

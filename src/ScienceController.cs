using System.Collections.Generic;
using UnityEngine;

// The science window's controller: the upgrade cards, and the player level at which each science opens.
public class ScienceController : MonoBehaviour
{
	public static ScienceController Instance;

	public List<UpgradeCard> UpgradeCards = new List<UpgradeCard>();

	public int BattleLevelLimit;
	public int GeneralLevelLimit;
	public int HeroesLevelLimit;
	public int StatsLevelLimit;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	// the card object of the general upgrade with this ID, null if there is none
	public GameObject getUpgradeCard(int id)
	{
		foreach (UpgradeCard card in UpgradeCards)
		{
			if (card != null && card.ID == id)
			{
				return card.gameObject;
			}
		}
		return null;
	}

	public int GetScienceLevelLimit(ScienceType type)
	{
		switch (type)
		{
			case ScienceType.Battle:
				return BattleLevelLimit;
			case ScienceType.General:
				return GeneralLevelLimit;
			case ScienceType.Heroes:
				return HeroesLevelLimit;
			default:
				return StatsLevelLimit;
		}
	}

	// the science's name in the current language (text key "Science_" + type)
	public string GetScienceName(ScienceType type)
	{
		return TextController.Instance.getText("Science_" + type);
	}
}

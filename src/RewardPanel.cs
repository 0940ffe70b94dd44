using UnityEngine;
using UnityEngine.UI;

// Gold and crystals of a reward (LeagueRewardWindow)
public class RewardPanel : MonoBehaviour
{
	public Text GoldLabel;
	public Text CrystalLabel;

	public void SetReward(int gold, int crystal)
	{
		GoldLabel.text = gold.ToString();
		CrystalLabel.text = crystal.ToString();
	}
}

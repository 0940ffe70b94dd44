/*
 * Sets the title and the win or loss look of the result window, then fills the reward labels, or
 * hides the reward panel when there is no reward.
 */
using UnityEngine;
using UnityEngine.UI;

// Result of a battle that is not a city battle (Quest/Riot use CityResultWindow): win or loss and the reward
public class VictoryWindow : MonoBehaviour
{
	public Text TitleLabel;

	public GameObject WinState;

	public GameObject LooseState;

	public GameObject RewardPanel;

	public Text GoldLabel;

	public Text CrystalLabel;

	public Text GloryLabel;

	public Text ExpLabel;

	public Text MagicDustLabel;

	public void SetWindowType(BattleType type, bool win)
	{
		Enums.LabelType label = win ? Enums.LabelType.Label_Victory : Enums.LabelType.Label_Loose;
		TitleLabel.text = TextController.Instance.getText(label.ToString());
		WinState.SetActive(win);
		LooseState.SetActive(!win);
	}

	public void SetReward(Reward reward)
	{
		RewardPanel.SetActive(reward != null);
		if (reward == null)
		{
			return;
		}
		GoldLabel.text = reward.Gold.ToString();
		CrystalLabel.text = reward.Crystals.ToString();
		GloryLabel.text = reward.Glory.ToString();
		ExpLabel.text = reward.Exp.ToString();
		// The dust gained is the player's current dust minus the dust before the battle. For
		// example, 130 - 100 shows 30, while zero or a drop shows "-". This assumes
		// Player.MagicDust already holds the new total.
		int dust = (int)Player.Instance.MagicDust - (int)reward.PrevMagicDust;
		MagicDustLabel.text = dust > 0 ? dust.ToString() : "-";
	}
}

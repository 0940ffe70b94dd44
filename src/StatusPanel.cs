/*
 * Shows the player's gold, crystals, magic dust and level, refreshing the labels whenever the
 * panel is enabled or UpdatePanel is called.
 */
using UnityEngine;
using UnityEngine.UI;

// Status bar shown over the windows (Interface.SetStatusMode(1)): the player's resources
public class StatusPanel : MonoBehaviour
{
	public static StatusPanel Instance;

	public Text GoldLabel;

	public Text CrystalLabel;

	public Text MagicDustLabel;

	public Text LevelLabel;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		UpdatePanel();
	}

	public void UpdatePanel()
	{
		// Before the player exists, the labels keep their previous text.
		if (Player.Instance == null)
		{
			return;
		}
		GoldLabel.text = Player.Instance.Gold.ToString();
		CrystalLabel.text = Player.Instance.Crystals.ToString();
		MagicDustLabel.text = Player.Instance.MagicDust.ToString();
		LevelLabel.text = Player.Instance.Level.ToString();
	}
}

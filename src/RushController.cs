using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;

// Rush: attacking other players for gold. Holds the prices shown in the rush windows; the search of a victim, the
// victim found (rush window), the attack on it, the rush history
public class RushController : MonoBehaviour
{
	public static RushController Instance;

	// gold price of searching a victim
	public Text searchCost;

	// gold price of skipping the found victim
	public Text skipCost;

	// the victim found
	public Text enemyName;
	public Text enemyLevel;
	public Text enemyGold;

	// the rush fights of the player, one a line
	public Text historyText;

	void Awake()
	{
		Instance = this;
	}

	public void SetPrice(string price)
	{
		searchCost.text = price;
	}

	// the search button of the rush selecter window: a victim for the search price
	public void Search()
	{
		Find(OnlineBuffer.Instance.RushStatic.condition_gold_search, false);
	}

	// the skip button of the rush window: another victim for the change price
	public void Skip()
	{
		Find(OnlineBuffer.Instance.RushStatic.condition_gold_change, true);
	}

	private void Find(int price, bool skip)
	{
		if ((int)Player.Instance.Gold < price)
		{
			Interface.Instance.ShowMoreGoldForRush();
			return;
		}
		ServerController.Instance.RushSearch(skip);
	}

	// the victim found (OnlineBuffer.CurrentEnemy and EnemyTeam) in the rush window
	public void ShowVictim(int level, int gold)
	{
		if (Interface.Instance.RushSelecterWindow.activeSelf)
		{
			Interface.Instance.CloseRushSelecterWindow();
		}
		if (!Interface.Instance.RushWindow.activeSelf)
		{
			Interface.Instance.OpenRushWindow();
		}
		enemyName.text = OnlineBuffer.Instance.CurrentEnemy.UserName;
		enemyLevel.text = level.ToString();
		enemyGold.text = gold.ToString();
	}

	// the attack button of the rush window: the Rush battle with the victim's heroes
	public void Attack()
	{
		MainController.CurrentBattle = BattleType.Rush;
		Interface.Instance.ToBattle();
	}

	// the history button of the rush window
	public void OpenHistory()
	{
		Interface.Instance.OpenRushHistory();
		ServerController.Instance.RushHistoryGet();
	}

	// each fight: attacker → victim, its stars and the gold grabbed
	public void SetHistory(JsonNode fights)
	{
		StringBuilder lines = new StringBuilder();
		foreach (JsonNode f in fights.AsArray())
		{
			lines.Append(StaticParser.S(f, "attacker_name")).Append(" → ").Append(StaticParser.S(f, "victim_name"))
				.Append(": ").Append(StaticParser.I(f, "stars")).Append("★, ").Append(StaticParser.I(f, "gold")).Append('\n');
		}
		historyText.text = lines.ToString();
	}
}

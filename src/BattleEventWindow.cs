using UnityEngine;
using UnityEngine.UI;

// The window of a siege event on the map (Interface.EventWindow, opened by EventObject.OnPress with
// MainController.CurrentEvent): its reward and the attack that starts the battle against the siege's enemies.
public class BattleEventWindow : MonoBehaviour
{
	public Text NameLabel;
	public Text GoldLabel;
	public Text CrystalLabel;

	void OnEnable()
	{
		GameEvent ev = MainController.CurrentEvent;
		if (ev == null)
		{
			return;
		}
		NameLabel.text = TextController.Instance.getText(ev.EventName);
		GoldLabel.text = ev.GoldReward.ToString();
		CrystalLabel.text = ev.CrystalReward.ToString();
	}

	// scene button: the battle of the siege (FightController finishes it with FinishSiege)
	public void Attack()
	{
		GameEvent ev = MainController.CurrentEvent;
		if (ev == null || !ev.Active)
		{
			return;
		}
		MainController.CurrentBattle = BattleType.Event;
		MainController.SetBattleReward(new Reward());
		OnlineBuffer.Instance.LoadNPCHeroes(ev.NPCList, false);
		Interface.Instance.ToBattle();
	}
}

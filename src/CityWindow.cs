using UnityEngine;
using UnityEngine.UI;

// The window of a city the player does not hold (Interface.CityCaptureWindow, opened by Building.OnPress): the city,
// its power and reward, and the attack that starts the battle for it with its NPC team (a riot if it revolts).
public class CityWindow : MonoBehaviour
{
	public Text CityName;
	public Text PowerLabel;
	public Text GoldLabel;
	public Text CrystalLabel;
	public Text ExpLabel;
	// shown when the city may be attacked
	public GameObject AttackButton;

	void OnEnable()
	{
		UpdateWindow();
	}

	public void UpdateWindow()
	{
		City city = WorldController.Instance.CurrentCity;
		if (city == null)
		{
			return;
		}
		CityName.text = TextController.Instance.getText(city.Name);
		PowerLabel.text = city.Power.ToString();
		GoldLabel.text = city.RewardGold.ToString();
		CrystalLabel.text = city.RewardCrystals.ToString();
		ExpLabel.text = city.RewardXP.ToString();
		AttackButton.SetActive(CanAttack(city));
	}

	private bool CanAttack(City city)
	{
		return city.Status == BuildingStatus.Avaliable || city.Status == BuildingStatus.Riot;
	}

	// scene button: the battle for the city
	public void Attack()
	{
		City city = WorldController.Instance.CurrentCity;
		if (city == null || !CanAttack(city))
		{
			return;
		}
		OnlineBuffer.SetCityUnderSiege(city);
		MainController.CurrentBattle = city.UnderRevolt ? BattleType.Riot : BattleType.War;
		// the result window reads the reward of this battle (the server's reply to its end sets it)
		MainController.SetBattleReward(new Reward());
		OnlineBuffer.Instance.LoadNPCHeroes(city.NPCList, false);
		Interface.Instance.ToBattle();
	}
}

/*
 * Shows the outcome screen after a battle at a city. SetBattleResult records the win or loss and
 * switches the matching visuals on. Enabling the object runs UpdateWindow, which fills the city
 * name, description and reward numbers from WorldController and MainController.BattleReward. Close
 * hands control back to Interface and may then start a tutorial step, a message window or a
 * building tutorial. battle_result and CurrentCity carry state between these calls, so
 * SetBattleResult must run before Close reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CityResultWindow  : MonoBehaviour {

	/// <summary>
	/// Only the first instance to wake becomes the shared Instance; later ones leave it unchanged.
	/// </summary>
	public static CityResultWindow Instance;

	public Text CityName;
    public TextMeshProUGUI CityDesc;
	public Text GoldLabel;
	public Text CryLabel;
	public Text ExpLabel;
	public Text WindowTitle;
	public Text MagicDustLabel;
	public GameObject MagicDustPanel;
	public GameObject WinBack;
	public GameObject LooseBack;
	public GameObject WinAnim;
	public GameObject LooseAnim;
	public Text WinLabel;
	public Text LooseLabel;
    public ImageSwitcher CitySwitcher;
	
	private City CurrentCity;

	void Awake ()
	{
		if(CityResultWindow.Instance == null)
		{
			CityResultWindow.Instance = this;
		}
	}

	public void Close()
	{	
		Interface.Instance.CloseCityResult();

		if(TutorialController.InProgress && TutorialController.Step == 7)
		{
			TutorialController.Instance.FinishStep(7);
		}

		// Message window 6 appears only after a win on the city whose ID equals GetLastIslandID.
		if(battle_result == 1 && CurrentCity.ID == WorldController.Instance.GetLastIslandID()){
			WarningWindow message = Interface.Instance.GetMessageWindow(6);
			Interface.Instance.ShowMessageWindow(message);
		}

		// This reads WorldController's current city, not the stored CurrentCity, and applies only
		// while the player owns fewer than three heroes.
		if(WorldController.Instance.CurrentCity.ID == 10 && Player.Instance.AllHeroes.Count<3){
			BuildingTutorial.THIS.StartTutor(1000);
		}
	}

	/// <summary>
	/// Holds the value passed to SetBattleResult; 1 counts as a win and any other value as a loss.
	/// </summary>
	private int battle_result;
	public GameObject RewardPanel;
	public void SetBattleResult(City city, int value)
	{
		battle_result = value;
		if(value == 1) // WIN
		{
			WinLabel.text = TextController.Instance.getText(Enums.LabelType.Label_Victory.ToString());
			WinAnim.SetActive(true);
			WinBack.SetActive(true);
			LooseBack.SetActive(false);
			LooseAnim.SetActive(false);
            RewardPanel.SetActive(true);
			CheckAchievement();
		}
		else // LOOSE
		{
			LooseLabel.text = TextController.Instance.getText(Enums.LabelType.Label_Loose.ToString());
			WinAnim.SetActive(false);
			WinBack.SetActive(false);
			LooseBack.SetActive(true);
			LooseAnim.SetActive(true);
            RewardPanel.SetActive(false);
        }
		
		// Stored after the visuals are set so Close can compare its ID; UpdateWindow may later
		// overwrite it with WorldController's current city.
		CurrentCity = city;
	}

	public void UpdateWindow()
	{ 	
		if(WorldController.Instance.CurrentCity != null)
		{
			CurrentCity = WorldController.Instance.CurrentCity;
            
			if(CitySwitcher != null)
			{
				// CityType is shifted down by one because ImageSwitcher states are zero-based, so
				// type 1 shows Pool element 0.
				CitySwitcher.SetState(CurrentCity.CityType-1);
			}

            string name = TextController.Instance.getText(CurrentCity.Name);
            CityName.text = name.ToUpper();

            string cityDesc = TextController.Instance.getText(CurrentCity.Description);
            // Both placeholder spellings are replaced with the localized city name, not the
            // upper-cased one.
            cityDesc = cityDesc.Replace("<x>", name);
            cityDesc = cityDesc.Replace("XXX", name);

            TextController.Instance.SetText(CityDesc, cityDesc, TextController.TextParams.ISMUSEO);

			Reward reward = MainController.BattleReward;
			
			GoldLabel.text = reward.Gold.ToString();
			CryLabel.text = reward.Crystals.ToString();
			ExpLabel.text = reward.Exp.ToString();
			// Dust gained is the player's current dust minus the amount saved in the reward, e.g.
			// 150 now and 120 before shows 30. Zero or a drop hides the panel and shows "-".
			int dust_new = (int)Player.Instance.MagicDust - (int)reward.PrevMagicDust;
			
			if(dust_new > 0)
			{
				MagicDustLabel.text = dust_new.ToString();
				MagicDustPanel.SetActive(true);
			}
			else
			{
				MagicDustPanel.SetActive(false);
				MagicDustLabel.text = "-";
			}
		}
	}

    public GameObject FinalTriger;

    private void OnEnable()
    {
        UpdateWindow();
        // The final trigger is active only when the current city's ID equals the island's city
        // count.
        if(CurrentCity.ID == WorldController.Instance.GetIslandCityCount())
        {
            FinalTriger.SetActive(true);
        }
        else
        {
            FinalTriger.SetActive(false);
        }
    }

    private void CheckAchievement()
    {
        try
        {
            GameServiceController._instance.manager.UpdateAchievement(AchievmentType.LIBERATOR);
            int tower_damage = 0;
            // Sums damage from GetAnalytic(i, 1) for indices 0 to 5, skipping null entries; each
            // entry's damage is truncated to int before it is added.
            for(int i = 0 ; i < 6 ; i ++)
            {
                BattleStatistic stat = BattleController.Instance.GetAnalytic(i, 1);
                if(stat != null)
                {
                    tower_damage += (int)stat.Damage;
                }
            }
            GameServiceController._instance.manager.UpdateAchievement(AchievmentType.DESTROYER, tower_damage);
        }
        catch (System.Exception)
        {
            Debug.Log("Achievement failed");
        }
    }
}

using UnityEngine;

// Trainings of heroes: a training costs training points, gold and crystals (BalanceController.TrainingList)
public class TrainingController : MonoBehaviour
{
	public static TrainingController Instance;

	void Awake()
	{
		Instance = this;
	}

	// false with the text key of what is missing (msg.need_tp, msg.needgold, msg.needcrystals), else the training goes to the server
	public bool AddTraining(int heroID, int type, out string code)
	{
		TrainingStats stats = BalanceController.Instance.GetTrainingStats(type);
		if (stats == null)
		{
			code = "Select_Training";
			return false;
		}
		if ((int)Player.Instance.TrainingPoints < (int)stats.TrainingPoints)
		{
			code = "msg.need_tp";
			return false;
		}
		if ((int)Player.Instance.Gold < (int)stats.GoldPrice)
		{
			code = "msg.needgold";
			return false;
		}
		if ((int)Player.Instance.Crystals < (int)stats.CrystalPrice)
		{
			code = "msg.needcrystals";
			return false;
		}
		code = string.Empty;
		ServerController.Instance.TrainHero(heroID, type);
		return true;
	}

	// whether the player can pay for any training
	public bool IsTrainingsAvaliable()
	{
		if (BalanceController.Instance == null || Player.Instance == null)
		{
			return false;
		}
		foreach (TrainingStats stats in BalanceController.Instance.TrainingList.Values)
		{
			if ((int)Player.Instance.TrainingPoints >= (int)stats.TrainingPoints
				&& (int)Player.Instance.Gold >= (int)stats.GoldPrice
				&& (int)Player.Instance.Crystals >= (int)stats.CrystalPrice)
			{
				return true;
			}
		}
		return false;
	}
}

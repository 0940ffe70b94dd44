using CodeStage.AntiCheat.ObscuredTypes;

// The price of a training (Enums.TrainingType) in training points, gold and crystals.
[System.Serializable]
public class TrainingStats
{
	public ObscuredInt TrainingID;
	public ObscuredInt TrainingPoints;
	public ObscuredInt GoldPrice;
	public ObscuredInt CrystalPrice;
}

using CodeStage.AntiCheat.ObscuredTypes;

// Up to other_parameters of the other stats, the basic stat may be trained by basic_parameter more.
[System.Serializable]
public class TrainLimits
{
	public ObscuredInt other_parameters;
	public ObscuredInt basic_parameter;
}

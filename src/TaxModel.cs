using CodeStage.AntiCheat.ObscuredTypes;

// A tax period: from MinHours to MaxHours after the last collection the taxes are multiplied by K.
[System.Serializable]
public class TaxModel
{
	public ObscuredInt ID;
	public ObscuredInt MinHours;
	public ObscuredInt MaxHours;
	public float K;
}

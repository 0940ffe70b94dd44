// The kind of reward of a general science upgrade (GeneralUpgrade.RewardType from the server).
public enum EffectType
{
	None = 0
}

// The player's resources (Gold and Crystals as in ResourceShop's 1 = gold, 2 = crystals).
public enum ResourceType
{
	Gold = 1,
	Crystals = 2,
	MagicDust = 3,
	QuestPoints = 4,
	TrainingPoints = 5
}

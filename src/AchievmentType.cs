// The platform (game services) achievements the game reports through GameServiceController.
public enum AchievmentType
{
	GREATEST,
	LIBERATOR,
	DESTROYER
}

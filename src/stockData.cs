// A special offer: how long after the registration it lasts, and the hero level it gives (0 = none).
[System.Serializable]
public class stockData
{
	public int id;
	public int duration;
	public int heroLevel;

	// seconds after the player's registration when the offer ends
	public int GetFinishTime()
	{
		return duration;
	}
}

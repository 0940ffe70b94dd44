// The special offer the player has (stockId is 1-based, ServerController.StockData[stockId - 1]).
[System.Serializable]
public class stockInfo
{
	/// <summary>
	/// Example: stockId 3 reads StockData[2].
	/// </summary>
	public int stockId;
}

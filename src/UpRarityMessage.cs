using UnityEngine;
using UnityEngine.UI;

// Message window (code 7): what the rarity upgrade of a hero gives and what it costs
public class UpRarityMessage : WarningWindow
{
	public Text PriceLabel;

	public Hero CurrentHero { get; private set; }

	public int Price { get; private set; }

	public void SetInfo(Hero hero, string info, int price)
	{
		CurrentHero = hero;
		Price = price;
		SetText(info, string.Empty);
		PriceLabel.text = price.ToString();
	}

	// upgrade button: the rarity is bought for gold on the server
	public void Upgrade()
	{
		Close();
		if (Price <= (int)Player.Instance.Gold)
		{
			ServerController.Instance.HeroRarityUp(CurrentHero.ID);
		}
		else
		{
			Interface.Instance.ShowNeedResource(Price - (int)Player.Instance.Gold, ResourceType.Gold);
		}
	}
}

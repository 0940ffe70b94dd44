/*
 * Premium hero shop with two crystal offers, hire ids 1 and 2 from BalanceController. Showing the
 * window refreshes the prices. Each recruit button either starts the server purchase or reports
 * how many crystals are missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroShop : MonoBehaviour {

    public Text Rarity11;
    public Text Rarity12;

    public Text Rarity21;
    public Text Rarity22;

    public Text Price1;
    public Text Price2;

    List<Hero> HeroList = new List<Hero>();

    public List<PrimeHeroCard> CardList = new List<PrimeHeroCard>();


    void Start () {
		
	}
	
	/// <summary>
	/// Closing returns the player to the resource shop.
	/// </summary>
	public void CloseWindow () {
        Interface.Instance.CloseHeroShop();
        Interface.Instance.OpenResourceShop();
    }


    public void OnEnable()
    {
        UpdateWindow();
    }

    public void GoldRecruit(){
        Debug.Log("Gold Recruit");
        HeroShopStat item1 = BalanceController.Instance.GetPremiumHire(1);
        // Only the balance is checked here; this method does not deduct crystals. With a price of
        // 300 and 120 crystals, the shortfall shown is 180.
        if (Player.Instance.Crystals >= item1.PriceCrystals)
        {
            ServerController.Instance.StartPremiumPurchase(1);
        }
        else
        {
            Debug.Log("Need more crystals");
            Interface.Instance.ShowNeedResource(item1.PriceCrystals - Player.Instance.Crystals, ResourceType.Crystals);
        }
    }

    public void TitanRecruit(){
        Debug.Log("Titan Recruit");
        HeroShopStat item2 = BalanceController.Instance.GetPremiumHire(2);
        if (Player.Instance.Crystals >= item2.PriceCrystals)
        {
            ServerController.Instance.StartPremiumPurchase(2);
        }
        else
        {
            Debug.Log("Need more crystals");
            Interface.Instance.ShowNeedResource(item2.PriceCrystals - Player.Instance.Crystals, ResourceType.Crystals);
        }
    }

    public void UpdateWindow(){
        
        HeroShopStat item1 = BalanceController.Instance.GetPremiumHire(1);
        HeroShopStat item2 = BalanceController.Instance.GetPremiumHire(2);

        // Both offers show the rarity text for level 5 as their second rarity line.
        string s = TextController.Instance.getRarityText(5);

        Rarity12.text = s;
        Rarity22.text = s;

        Price1.text = item1.PriceCrystals.ToString();
        Price2.text = item2.PriceCrystals.ToString();

    }

}

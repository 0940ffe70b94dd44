/*
 * Premium hire offer for tier index. Start shows the rarity text for 4 and the crystal price,
 * leaving both unset when there is no balance entry. GoldRecruit starts the purchase when crystals
 * suffice or else shows the shortfall. updateAttributes fills the three stat texts from statValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrimeHeroCard : MonoBehaviour {

    public int index;
    public Text price;
    public Text rarity;
    public Text[] attributes;

    void Start()
    {
        HeroShopStat heroStat = BalanceController.Instance.GetPremiumHire(index);
        if (heroStat == null) return;

        rarity.text = TextController.Instance.getRarityText(4);
        price.text = heroStat.PriceCrystals.ToString();
    }
	
	public void GoldRecruit(){
        Debug.Log("Gold Recruit");
        HeroShopStat heroStat = BalanceController.Instance.GetPremiumHire(index);

		if ((int)Player.Instance.Crystals >= (int)heroStat.PriceCrystals) {
			ServerController.Instance.StartPremiumPurchase(index);
		} else {
			Debug.Log("Need more crystals");
			Interface.Instance.ShowNeedResource((int)heroStat.PriceCrystals - (int)Player.Instance.Crystals, ResourceType.Crystals);
		}
	}

    public void updateAttributes(int classIndex)
    {
        Branch topBranch = BalanceController.Instance.getBranch(classIndex);
        for (int i = 0; i < 3; i++)
        {
            // The primary stat gets column 0; for example, index 2 with primary stat 1 shows 300,
            // 150, 150.
            attributes[i].text = PremiumHeroPrizeController.statValue[index - 1, topBranch.primaryStatID == i + 1 ? 0 : 1].ToString();
        }
    }

}

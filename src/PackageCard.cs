/*
 * Package offer card in a scrolling list. UpdateInfo reads the product at this card's Index from
 * ShopController, keeps its package name and fills the labels. MakeSelected and MakeReset fade
 * Glow to TargetColor or to a transparent copy of it. PressBuy buys the stored package, and only
 * on mobile platforms.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PackageCard : ListMember
{
    public Text GoldLabel;
    public Text CrystalLabel;
    public Text QuestPointLabel;
    public Text PriceLabel;
    public Text TrainPointLabel;
    public Text MagicDustLabel;
    public Image Glow;
    public Color TargetColor;

	private string PackKey = string.Empty;

    private void Start()
    {

    }

    public void TryReset(int id)
    {
        // Resets this card unless its instance ID equals the given one, so the pressed card keeps
        // its state.
        if (GetInstanceID() != id) Reset();
    }

    public override void UpdateInfo()
    {
        int t = Index;
        ProductVO pack = ShopController.Instance.GetPackageByIndex(t);
        if (pack != null)
        {
			PackKey = pack.packageName;
            // Shows the larger of the fixed gold and the hourly tax amount; for example, 3 hours
            // at 250 gives 750, which beats a pack's 500.
            float goldTax = (int)pack.GoldTaxHour * (float)MainController.TaxesPerHourBest;
            if (goldTax > pack.gold) GoldLabel.text = "" + (int)(goldTax);
            else GoldLabel.text = "" + pack.gold;
            CrystalLabel.text = "" + pack.gems;
            QuestPointLabel.text = "" + pack.questPoints;
            MagicDustLabel.text = "" + pack.magicDust;
            TrainPointLabel.text = "" + pack.trainingPoint;

            // Bazaar builds look the price up by package name; other builds use the product's own
            // price text.
            PriceLabel.text = InAppStoreBazaar.Instance.isBazaarBuild ? InAppStoreBazaar.Instance.priceByID(pack.packageName) : pack.price;
        }
    }

    public override void SetType(int i)
    {

    }

    public override void MakeSelected()
    {
        GoTweenConfig a = new GoTweenConfig ().colorProp ("color", TargetColor, false);
        Go.to (Glow, 0.5f, a);
    }

    public override void MakeReset()
    {
        // Same color with alpha 0, so the glow fades out.
        Color TargetColor2 = new Color (TargetColor.r, TargetColor.g, TargetColor.b, 0.0f);
        GoTweenConfig a = new GoTweenConfig ().colorProp ("color", TargetColor2, false);
        Go.to (Glow, 0.3f, a);
    }

	public void PressBuy()
	{
        if (Application.isMobilePlatform)
        {
				ShopController.Instance.BuyItem(PackKey);
        }else
        {
            
        }
    }
}

/*
 * Fills a row of two resource cards from the shop's gold or crystal packs. The row's Index selects
 * which pair of packs it shows. CardType chooses the catalogue, and each card gets a displayed
 * amount, a price string and the package key that its buy button uses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using TMPro;
using Assets.Scripts.Extensions;

public class ResourcePanel : ListMember
{
    public ResourceCard Card1;
    public ResourceCard Card2;

    /// <summary>
    /// 1 selects gold packs and 2 selects crystal packs. Any other value leaves both cards
    /// unchanged.
    /// </summary>
    public int CardType = 0;

    public override void UpdateInfo()
    {
        // Each row holds two packs, so Index 0 shows packs 0 and 1, and Index 2 shows packs 4 and
        // 5.
        int CardIndex = Index * 2;


        if (CardType == 1)
        {
        try
        {
            var prod = ShopController.Instance.GetGoldPackByIndex(CardIndex);
            
            if (prod != null)
            {
                // GoldTaxHour is cut to an int and multiplied by TaxesPerHourBest, and the larger
                // of that and the pack's gold is shown. For example, 50.7 becomes 50, and with a
                // factor of 10 this gives 500, which is shown over a gold value of 300.
                float taxGold = ((int)prod.GoldTaxHour * MainController.TaxesPerHourBest);
                int showedAmount = prod.gold;

                if (taxGold > prod.gold)
                {
                    showedAmount = (int)taxGold;
                }
                else
                {
                    showedAmount = prod.gold;
                }

                // Bazaar builds ask the Bazaar store for the price by package name. Other builds
                // use the product's own price string.
                Card1.SetPrices(showedAmount, 0, InAppStoreBazaar.Instance.isBazaarBuild ? InAppStoreBazaar.Instance.priceByID(prod.packageName) : prod.price, prod.currency);
                Card1.SetPackKey(prod.packageName);
            }

            // A null pack, such as the odd last slot, leaves that card with its old values.
            prod = ShopController.Instance.GetGoldPackByIndex(CardIndex + 1);

            if (prod != null)
            {
                float taxGold = ((int)prod.GoldTaxHour * MainController.TaxesPerHourBest);
                int showedAmount = prod.gold;

                if (taxGold > prod.gold)
                {
                    showedAmount = (int)taxGold;
                }
                else
                {
                    showedAmount = prod.gold;
                }
                Card2.SetPrices(showedAmount, 0, InAppStoreBazaar.Instance.isBazaarBuild ? InAppStoreBazaar.Instance.priceByID(prod.packageName) : prod.price, prod.currency);
                Card2.SetPackKey(prod.packageName);
            }

        }
        catch (Exception)
        {
            // One catch covers both cards, so an exception on the second pack leaves the first
            // card already filled. The log includes the row's first pack index.
            ServerController.Instance.SendLog(LogType.Error, "Exception in gold pack loading" + CardIndex, false);
        }
        }
        else
        if (CardType == 2)
        {
        try
        {

            var prod = ShopController.Instance.GetCrystalPackByIndex(CardIndex);
            if (prod != null)
            {
                // Crystal packs show their gem count directly, with no tax-based adjustment.
                Card1.SetPrices(prod.gems, 0, InAppStoreBazaar.Instance.isBazaarBuild ? InAppStoreBazaar.Instance.priceByID(prod.packageName) : prod.price, prod.currency);
                Card1.SetPackKey(prod.packageName);
            }

            prod = ShopController.Instance.GetCrystalPackByIndex(CardIndex + 1);
            if (prod != null)
            {
                Card2.SetPrices(prod.gems, 0, InAppStoreBazaar.Instance.isBazaarBuild ? InAppStoreBazaar.Instance.priceByID(prod.packageName) : prod.price, prod.currency);
                Card2.SetPackKey(prod.packageName);
            }

        }
        catch (Exception)
        {
            ServerController.Instance.SendLog(LogType.Error, "Exception in crystal pack loading" + CardIndex, false);
        }
        }
    }

    public override void SetType(int i) { }
}

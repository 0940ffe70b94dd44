/*
 * Shows one purchasable resource pack with its amount and price, and a glow that fades in when
 * selected and out when reset. ResourcePanel fills the labels and the pack key, and ResourceShop
 * drives selection, reset and buying.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Assets.Scripts.Extensions;

public class ResourceCard : ListMember
{
    public Text AmountLabel;
    public Text PriceLabel;

	private string PackageKey;

    public Image Glow;

    public Color TargetColor;

    private int Amount;
    private string Price;

    public void SetPackKey(string key) {  PackageKey = key; }

    /// <summary>
    /// ResourceShop passes the clicked card's instance ID, so every card except the clicked one
    /// fades its glow.
    /// </summary>
    public void TryReset(int id)
    {
        if (GetInstanceID() != id)
        {
            Reset();
        }
    }

	/// <summary>
	/// Only the amount and price are shown and stored. The bonus and currency are accepted but not
	/// used.
	/// </summary>
	public void SetPrices(int amount, int bonus, string price, String currency)
	{
        AmountLabel.text = amount.ToString();
        PriceLabel.text = price;
        Amount = amount;
        Price = price;
    }


    public override void MakeSelected()
    {
        // Tweens the glow to TargetColor over 0.5 seconds.
        Go.to(Glow, 0.5f, new GoTweenConfig().colorProp("color", TargetColor, false));
    }
    
    public override void MakeReset()
    {
        // Keeps TargetColor's RGB but sets alpha to 0, so the glow fades out over 0.3 seconds
        // without changing hue.
        Color NewColor = new Color(TargetColor.r, TargetColor.g, TargetColor.b, 0);

        Go.to(Glow, 0.3f, new GoTweenConfig().colorProp("color", NewColor, false));
    }

    public override void UpdateInfo()
    {

    }

    public override void SetType(int i) { }

	/// <summary>
	/// Buys only on mobile platforms, using the key set by ResourcePanel. On other platforms it
	/// writes a console message.
	/// </summary>
	public void PressBuy()
	{
		if (Application.isMobilePlatform)
			ShopController.Instance.BuyItem (PackageKey);
        else Interface.Instance.DebugOutToConsole(DebugLogType.Info, "Need mobile platform to buy");
    }  
}

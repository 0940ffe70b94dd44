using System;
using System.Collections.Generic;
using UnityEngine;

// The real-money shop: the product catalogue (packages, gold packs, crystal packs, special offers by stock id)
// and buying through the store, which answers unpaid unless a test marked the purchase paid.
public class ShopController : MonoBehaviour
{
	public static ShopController Instance;

	// a paid purchase of this product
	public static Action<ProductVO> OnPurchaseComplete;

	public List<ProductVO> Packages = new List<ProductVO>();
	public List<ProductVO> GoldPacks = new List<ProductVO>();
	public List<ProductVO> CrystalPacks = new List<ProductVO>();
	// the special offers, stock id 1 first
	public List<ProductVO> ActionItems = new List<ProductVO>();

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	public ProductVO GetPackageByIndex(int index)
	{
		return GetByIndex(Packages, index);
	}

	public ProductVO GetGoldPackByIndex(int index)
	{
		return GetByIndex(GoldPacks, index);
	}

	public ProductVO GetCrystalPackByIndex(int index)
	{
		return GetByIndex(CrystalPacks, index);
	}

	public ProductVO GetActionItem(int stockId)
	{
		return GetByIndex(ActionItems, stockId - 1);
	}

	public ProductVO FindProduct(string packageName)
	{
		foreach (List<ProductVO> list in new List<ProductVO>[] { Packages, GoldPacks, CrystalPacks, ActionItems })
		{
			foreach (ProductVO product in list)
			{
				if (product.packageName == packageName)
				{
					return product;
				}
			}
		}
		return null;
	}

	public void BuyItem(string packageName)
	{
		ProductVO product = FindProduct(packageName);
		if (product == null)
		{
			Debug.Log("Unknown product " + packageName);
			return;
		}
		if (!InAppStoreBazaar.Instance.Purchase(packageName))
		{
			Debug.Log("Purchase of " + packageName + " not paid");
			return;
		}
		if (OnPurchaseComplete != null)
		{
			OnPurchaseComplete(product);
		}
	}

	private ProductVO GetByIndex(List<ProductVO> list, int index)
	{
		if (index >= 0 && index < list.Count)
		{
			return list[index];
		}
		return null;
	}
}

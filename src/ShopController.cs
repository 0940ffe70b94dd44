using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

// The real-money shop: the product catalogue (packages, gold packs, crystal packs, special offers by stock id)
// and buying through the store, which answers unpaid unless a test marked the purchase paid;
// the goods of a paid purchase come from the game server.
public class ShopController : MonoBehaviour
{
	public static ShopController Instance;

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

	// the products of the static data ("products": type package, gold, crystals or action) into the lists
	public void LoadProducts(JsonNode data)
	{
		Packages.Clear();
		GoldPacks.Clear();
		CrystalPacks.Clear();
		ActionItems.Clear();
		foreach (JsonNode p in StaticParser.Rows(data, "products"))
		{
			ProductVO product = new ProductVO
			{
				packageName = StaticParser.S(p, "id"), price = StaticParser.S(p, "price"), currency = StaticParser.S(p, "currency"),
				GoldTaxHour = StaticParser.F(p, "gold_tax_hour"), gold = StaticParser.I(p, "gold"), gems = StaticParser.I(p, "gems"),
				questPoints = StaticParser.I(p, "quest_points"), magicDust = StaticParser.I(p, "magic_dust"), trainingPoint = StaticParser.I(p, "training_points")
			};
			switch (StaticParser.S(p, "type"))
			{
			case "package":
				Packages.Add(product);
				break;
			case "gold":
				GoldPacks.Add(product);
				break;
			case "crystals":
				CrystalPacks.Add(product);
				break;
			case "action":
				ActionItems.Add(product);
				break;
			}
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
		ServerController.Instance.BuyProduct(packageName);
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

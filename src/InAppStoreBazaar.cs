using System.Collections.Generic;
using UnityEngine;

// The store wrapper (Cafe Bazaar). The store behind it is a stand-in that answers every purchase unpaid;
// only a test's own call (SetPaid) makes the next purchase of a product paid.
public class InAppStoreBazaar : MonoBehaviour
{
	public static InAppStoreBazaar Instance;

	// true only in the Cafe Bazaar build; then prices come from the store
	public bool isBazaarBuild = false;

	private HashSet<string> PaidProducts = new HashSet<string>();

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	// the store's price of a product: the catalogue price, as the stand-in store has no price list of its own
	public string priceByID(string id)
	{
		ProductVO product = ShopController.Instance.FindProduct(id);
		return product != null ? product.price : string.Empty;
	}

	// asks the store to buy a product; true if it was paid
	public bool Purchase(string id)
	{
		return PaidProducts.Remove(id);
	}

	// for tests: the next purchase of this product is paid
	public void SetPaid(string id)
	{
		PaidProducts.Add(id);
	}
}

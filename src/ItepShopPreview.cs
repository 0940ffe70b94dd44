using UnityEngine;
using UnityEngine.UI;

// A chest of the chest shop carousel, showing one item
public class ItepShopPreview : MonoBehaviour
{
	public Image Icon;

	public void Set(Item item)
	{
		Icon.sprite = item.ico;
	}
}

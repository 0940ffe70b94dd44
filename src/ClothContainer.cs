using UnityEngine;
using UnityEngine.UI;

// One item place of the hero in the inventory window: shows the worn item; a press shows its info and the
// take-off button (the close label), which puts the item back into the inventory
public class ClothContainer : MonoBehaviour
{
	public static ClothContainer Instance;

	public Image Icon;
	// the take-off button of a pressed place
	public GameObject CloseLabel;

	// the worn copy (its server id) and its item
	public int ServerID;
	public Item MyItem;

	void Awake()
	{
		Instance = this;
	}

	// 1.., the place of this container in UIDRAGGER.Slots (Item.ItemOnHero.heroSlot)
	public int SlotID
	{
		get
		{
			Image[] slots = UIDRAGGER.Instance.Slots;
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i].GetComponentInParent<ClothContainer>() == this)
					return i + 1;
			}
			return 0;
		}
	}

	public void SetActiveCloseLabel(bool value)
	{
		CloseLabel.SetActive(value);
		if (value)
			UIDRAGGER.Instance.SelectClothContainer = this;
	}

	public void SetCloth(Sprite icon, int serverID, Item item)
	{
		Icon.sprite = icon;
		ServerID = serverID;
		MyItem = item;
	}

	public void ClearCloth()
	{
		Icon.sprite = null;
		ServerID = 0;
		MyItem = null;
		SetActiveCloseLabel(false);
	}

	// press on the place
	public void Press()
	{
		if (MyItem != null)
		{
			Inventory.Instance.ClearAllButtons();
			SetActiveCloseLabel(true);
			InventoryItems.Instance.OpenHelpWindow(true, MyItem, SlotID);
		}
	}

	// the take-off button: the copy is free again, its bonus leaves the hero, the inventory counts it again
	public void TakeOff()
	{
		if (MyItem == null)
			return;
		Item.ItemOnHero data = MyItem.GetItemData(ServerID);
		if (data != null)
		{
			int heroID = data.heroID;
			Hero hero = Player.Instance.AllHeroes.Find(h => h.ID == heroID);
			data.heroID = 0;
			data.heroSlot = 0;
			OnlineBuffer.Instance.ClothAtUnit.Remove(ServerID);
			ServerController.Instance.UnequipItem(ServerID);
			InventoryItems.Instance.SetClothBonuses(MyItem.ItemStatID, hero, MyItem.ItemStatValue, MyItem.ItemStatID > 7, false, MyItem);
			MyItem.ItemCell.SetCountCloth(true);
		}
		ClearCloth();
		Inventory.Instance.ClothInfoPanel.SetActive(false);
	}
}

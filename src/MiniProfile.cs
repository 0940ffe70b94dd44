/*
 * Represents one hero card. SetHero first loads the hero into the inventory view and then fills
 * the cloth slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniProfile : MonoBehaviour
{
	public Image Icon;
	
	public int BasicClass;
	public int SubClass;
	public int HeroID;

	public Hero MyHero;

	public void SetIcon(Sprite HeroIcon, bool NotNativeSize = false)
	{
		Icon.sprite = HeroIcon;
		if(!NotNativeSize)
			Icon.SetNativeSize();
	}
	public void SetHero(Hero MyHero, bool Gold = false, Enums.ProfileType Type = Enums.ProfileType.Dynamic)
	{
		Inventory.Instance.LoadHero(MyHero, BasicClass, SubClass, Type, Gold);
		FillSlots();
	}	

	public class ItemSlotData
	{
		public int ServerID;
		public int ItemID;
		public ItemSlot Slot;
	}
	
	public void FillSlots()
	{
		// Every item instance in the unit cloth buffer that is worn by this HeroID is collected.
		// The keys are new objects, so duplicate entries cannot collide.
		Dictionary<int, Item> Data = OnlineBuffer.Instance.ClothAtUnit;
		Dictionary<ItemSlotData, Item.ItemOnHero> ItemsHeroList = new Dictionary<ItemSlotData, Item.ItemOnHero>();  
		foreach (KeyValuePair<int,Item> pair in Data)
		{
			foreach (KeyValuePair<int,Item.ItemOnHero> pairItems in pair.Value.itemsOnHero)
			{
				if(pairItems.Value.heroID == HeroID)
				{
					ItemSlotData slotData = new ItemSlotData
					{
						ItemID = pair.Value.itemID,
						ServerID = pairItems.Key,
						Slot = pair.Value.ItemCell
					};
					ItemsHeroList.Add(slotData,pairItems.Value);
				}
			}
		}

		Image[] Slots = UIDRAGGER.Instance.Slots;
		// All slots are cleared first, so slots this hero does not fill end up empty.
		foreach (var slot in Slots)
		{
			slot.GetComponentInParent<ClothContainer>().ClearCloth();
		}
		foreach (KeyValuePair<ItemSlotData, Item.ItemOnHero> pair in ItemsHeroList)
		{
			// heroSlot counts from 1, so slot 1 maps to Slots[0].
			Slots[pair.Value.heroSlot - 1].GetComponentInParent<ClothContainer>().SetCloth(pair.Key.Slot.ico.sprite, pair.Key.ServerID,pair.Key.Slot.MyItem);
		}
	}
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Drag and drop of the inventory: an item card of the grid dragged onto an item place (ClothContainer) of the
// selected hero is put on: the copy is marked as worn on that hero and place, the hero gets its bonus,
// and the inventory counts one copy less; a worn item dragged from its place back onto the grid is taken off
public class UIDRAGGER : MonoBehaviour
{
	public static UIDRAGGER Instance;

	// the item places of the hero in slot order (heroSlot 1..)
	public Image[] Slots;
	// follows the pointer while an item is dragged
	public Image DragIcon;

	// the last press was on no item and no item place
	public bool EmptyClick { get; private set; }
	// the container whose take-off button is shown
	public ClothContainer SelectClothContainer { get; set; }

	// the dragged card
	private ItemSlot DragItem;
	// the place whose worn item is dragged back onto the grid
	private ClothContainer DragCloth;

	// no switching heroes while an item is dragged
	public bool CanSwithProfile
	{
		get { return DragItem == null && DragCloth == null; }
	}

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			EmptyClick = true;
			DragItem = null;
			DragCloth = null;
			foreach (GameObject go in GetObjectsUnderPointer())
			{
				ClothContainer container = go.GetComponentInParent<ClothContainer>();
				if (container != null)
				{
					EmptyClick = false;
					if (container.MyItem != null)
						DragCloth = container;
				}
				ItemSlot slot = go.GetComponentInParent<ItemSlot>();
				if (slot != null && slot.IsInventoryItem && slot.MyItem != null)
				{
					EmptyClick = false;
					DragItem = slot;
				}
			}
			if (DragItem != null)
			{
				DragIcon.sprite = DragItem.MyItem.ico;
				DragIcon.gameObject.SetActive(true);
			}
		}

		// a worn item dropped on the grid is taken off
		if (DragCloth != null && Input.GetMouseButtonUp(0))
		{
			foreach (GameObject go in GetObjectsUnderPointer())
			{
				if (go.GetComponentInParent<ItemsCreatePlace>() != null)
				{
					DragCloth.TakeOff();
					break;
				}
			}
			DragCloth = null;
		}

		if (DragItem != null)
		{
			DragIcon.transform.position = Input.mousePosition;
			if (Input.GetMouseButtonUp(0))
			{
				foreach (GameObject go in GetObjectsUnderPointer())
				{
					ClothContainer container = go.GetComponentInParent<ClothContainer>();
					if (container != null)
					{
						PutOn(DragItem, container);
						break;
					}
				}
				DragItem = null;
				DragIcon.gameObject.SetActive(false);
			}
		}
	}

	// puts a free copy of the card's item on the selected hero at the container's place
	void PutOn(ItemSlot slot, ClothContainer container)
	{
		GameObject selected = ProfileItems.Instance.SelectedMember;
		if (selected == null)
			return;
		Hero hero = selected.GetComponent<MiniProfile>().MyHero;
		Item item = slot.MyItem;
		int serverID = item.GetFirstServerID();
		if (hero == null || serverID == 0)
			return;

		if (container.MyItem != null)
			container.TakeOff();

		Item.ItemOnHero data = item.GetItemData(serverID);
		data.heroID = hero.ID;
		data.heroSlot = container.SlotID;
		OnlineBuffer.Instance.ClothAtUnit[serverID] = item;
		ServerController.Instance.EquipItem(serverID, hero.ID, data.heroSlot);

		container.SetCloth(item.ico, serverID, item);
		InventoryItems.Instance.SetClothBonuses(item.ItemStatID, hero, item.ItemStatValue, item.ItemStatID > 7, true, item);
		slot.SetCountCloth(false);
		AdditionalTutor.Instance.sendEndTutor(AdditionalTutor.TutorialType.AddCloth);
	}

	List<GameObject> GetObjectsUnderPointer()
	{
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		pointer.position = Input.mousePosition;
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointer, results);
		List<GameObject> objects = new List<GameObject>();
		foreach (RaycastResult result in results)
			objects.Add(result.gameObject);
		return objects;
	}
}

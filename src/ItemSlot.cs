/*
 * Displays one item as an icon with a count badge and an outline, in inventory, craft and list
 * slots. setParams fills it from an Item or clears it; SetCountCloth changes the item's global
 * count and Player.ItemsIDs and then rebuilds the inventory; the list click opens the craft panel
 * through ItemObjectsController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour
{
    public Material greyScaleMat;
    public Image ico;
    public Text Count;
    public Image outline;
    [HideInInspector]
    public bool IsInventoryItem;
    public int ClothCount;
    [HideInInspector]
    public Item MyItem;

    [Header("for slot with descriptions only")]
    public Image itemImage;

    private int itemId;
    private ItemObjectsController itemObject;

    void Start()
    {
        itemObject = ItemObjectsController.Instance;
    }

    public int ItemID
    {
        get
        {
            return itemId;
        }
    }


    public void setParams(Item curItem, bool isCraft = false, bool isExist = false, bool IsTempItem = false)
    {
        if (curItem != null)
        {
            ico.sprite = curItem.ico;
            itemId = curItem.itemID;
            // Craft slots always get a count of 0, so their badge is hidden.
            ClothCount = (isCraft) ? 0 : curItem.itemCount;
            
            Count.transform.parent.gameObject.SetActive(!IsTempItem && ClothCount != 0);
            Count.text = ClothCount.ToString();
            MyItem = curItem;
            
            if (!IsInventoryItem)
            {
                if (isCraft)
                {
                    craftItemState(curItem, isExist);
                }
            }
        }
        else
        {
            // itemId -1 marks an empty slot, which listOfAllClick then ignores.
            itemId = -1;
            ico.sprite = null;
            Count.transform.parent.gameObject.SetActive(false);
        }
    }

    public void SetCountCloth(bool Plus)
    {
        
        int ID = MyItem.itemID;
        if (Plus)
        {
            OnlineBuffer.Instance.itemsDB[ID].itemCount++;
            if (!Player.Instance.ItemsIDs.Contains(ID))
            {
                Player.Instance.ItemsIDs.Add(ID);
                transform.parent.gameObject.SetActive(true);
            }
        }
        else
        {
            OnlineBuffer.Instance.itemsDB[ID].itemCount--;
            // ClothCount is the value from the last setParams, before this decrement, so an item
            // whose slot showed 1 is dropped from ItemsIDs.
            if (ClothCount <= 1)
            {
                if (Player.Instance.ItemsIDs.Contains(ID))
                {
                    Player.Instance.ItemsIDs.Remove(ID);
                }
            }
        }      
        Count.text = OnlineBuffer.Instance.itemsDB[ID].itemCount.ToString();
        InventoryItems.Instance.ClearItems();
        InventoryItems.Instance.UpdateItems();
       
        
    }

    public void listOfAllClick()
	{
        if (itemId != -1)
            itemObject.showItemCraftPanel(itemId);
    }

    public void listItemState(bool isClicked)
	{
		// Green marks the chosen item in the list; white removes the highlight.
		setOutline(!isClicked ? Color.white : Color.green, OnlineBuffer.Instance.itemsDB[itemId].isExist());
	}

	void craftItemState(Item curItem, bool isExist)
	{
		setOutline(Color.white, isExist);
	}

    public void setOutline(Color color, bool exist)
    {
        // Items not owned are drawn with the greyscale material; white clears the outline, and any
        // other colour is shown.
        ico.material = exist ? null : greyScaleMat;

        if (color == Color.white)
        {
            outline.color = Color.clear;
            return;
        }
        outline.color = color;
    }
}

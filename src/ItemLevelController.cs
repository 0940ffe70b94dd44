/*
 * Shows one level's group of craftable items. The level is the object's sibling index plus one,
 * initLevel collects that level's items in itemsDB order so items[i] pairs with itemLevel[i], and
 * updateItems shows only the owned ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemLevelController : MonoBehaviour
{
    public ItemSlot[] items;
    public Text levelLabel;
    public LayoutElement layout;

    [SerializeField]
    private int[] sizeConst; // size for every 4 items

    private List<Item> itemLevel = new List<Item>();

    void Start()
    {
       levelLabel.text = TextController.Instance.getText("Label_Items") + " <color=yellow>" + (transform.GetSiblingIndex() + 1) + " " + TextController.Instance.getText("Label_Lvl") + ".</color>";
    }

    public void initLevel()
    {
        int level = transform.GetSiblingIndex() + 1;
        for (int i = 0; i < OnlineBuffer.Instance.itemsDB.Count; i++)
        {
            if (OnlineBuffer.Instance.itemsDB[i].itemLevel == level)
            {
                itemLevel.Add(OnlineBuffer.Instance.itemsDB[i]);
            }
               
        }

    }

    public void updateItems()
    {
        int count = 0;
        for (int i = 0; i < items.Length; i++)
        {
            bool exist = itemLevel[i].isExist();
            items[i].gameObject.SetActive(exist);
            if (exist)
            {
                items[i].setParams(itemLevel[i]);
                count++;

            }
        }

        // Height is picked per block of four shown items: 1 to 4 use sizeConst[0], 5 to 8 use
        // sizeConst[1]; with zero, (0 - 1) / 4 truncates to 0 and the group is hidden.
        layout.preferredHeight = sizeConst[(count - 1) / 4];
        gameObject.SetActive(count > 0);
    }

    public ItemSlot getSlot(int id)
    {
        for (int i = 0; i < itemLevel.Count; i++)
        {
            // The returned slot shares the index of the matching item in itemLevel.
            if (itemLevel[i].itemID == id)
                return items[i];
        }
        return null;
    }
}

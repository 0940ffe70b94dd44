/*
 * Item holds one item's level, stat and counts plus itemsOnHero, a map from server ID to the hero
 * and slot wearing that copy, where heroID 0 means not worn. Its properties build localized name
 * and description strings from the item and stat IDs, and its methods answer crafting and
 * ownership questions from OnlineBuffer.itemsDB and Player.ItemsIDs.
 */
using UnityEngine;

using System;
using System.Collections.Generic;



/// <summary>
/// ItemData maintaince item parameters
/// </summary>
public class Item
{
    public int itemID;//unique id
    public int itemLevel;//complexity level. max = 3.
    public int ItemStatID;
    public float ItemStatValue;
    public Sprite ico;//item`s image
    public int itemCount;//server count
    [HideInInspector]
    public ItemSlot ItemCell;

    //for craft only
    public int itemNextCraft = -1;
    public int componentID = -1;

    public Dictionary<int, ItemOnHero> itemsOnHero = new Dictionary<int, ItemOnHero>();

    public string DescriptionOld
    {
        get
        {
            return TextController.Instance.getText("Des.Skills.item" + ItemStatID) + " " + StatValueString;
        }
    }

    public string DescriptionWithColor
    {
        get
        {
            return TextController.Instance.getText("Des.Skills.item" + ItemStatID) + " <color=yellow>" + StatValueString + "</color>";
        }
    }


    public string Desription
    {
        get
        {
            return "Des.Skills.item" + ItemStatID;
        }
    }

    public string StatValueString
    {
        get
        {
            // Stat IDs above 7 are fractions shown as percentages, so a value of 0.5 becomes 50 %
            // before reversal; other stats show the raw value.
            string StringValue = ItemStatID > 7 ? ItemStatValue * 100f + " %" : ItemStatValue.ToString();
            StringValue = TextController.Reverse(StringValue);
            return StringValue;
        }
    }

public class ItemOnHero {
    public int heroID;
    public int heroSlot;

}

    public string Name
    {
        get
        {
            // Localization keys are 1-based, so itemID 0 reads the key item.id1.
            return "<color=#FDE58FFF>" + TextController.Instance.getText("item.id" + (itemID + 1)) + "</color> " + itemLevel + " " + TextController.Instance.getText("Label_Lvl");
        }
    }

    // Name without color
    public string NameWithoutColor
    {
        get
        {
            return TextController.Instance.getText("item.id" + (itemID + 1));
        }
    }

    public bool isCanCreate()
    {
        // Creating needs at least four copies of the component item; with no component (-1) the
        // count is 0.
        int count = (componentID != -1) ? OnlineBuffer.Instance.itemsDB[componentID].itemCount : 0;
        return count >= 4;
    }

    public int countOfItemsToCraft()
    {
        int count = (componentID != -1) ? OnlineBuffer.Instance.itemsDB[componentID].itemCount : 0;
        // Clamped to four, the number needed: 6 owned gives 4, 3 gives 3.
        if (count > 4)
            count = 4;
        return count;
    }

    public bool isExist()
    {
        return Player.Instance.ItemsIDs.Contains(itemID);
    }

    public void upadteAfterCraft(int serverID)
    {
        // Adding the same server ID twice is skipped; a new entry starts unworn with hero 0 and
        // slot 0.
        if (itemsOnHero.ContainsKey(serverID))
            return;

        itemsOnHero.Add(serverID, new ItemOnHero());
        itemsOnHero[serverID].heroID = 0;
        itemsOnHero[serverID].heroSlot = 0;


    }

    public void removeServerID(int serverID)
    {
        itemsOnHero.Remove(serverID);
    }

    /// <summary>
    /// Returns the first unworn copy's server ID, or 0 when every copy is worn or there are none.
    /// </summary>
    public int  GetFirstServerID() {
        foreach (KeyValuePair<int, ItemOnHero> pair in itemsOnHero)
        {
            if (pair.Value.heroID == 0) {
                return pair.Key;
            }
        }
        return  0;
    }
    public ItemOnHero GetItemData(int ServerID)
    {
        if (itemsOnHero.ContainsKey(ServerID))
        {
            return itemsOnHero[ServerID];
        }
        return null;
    }

    public int countOnHero()
    {
        int count = 0;
        foreach(KeyValuePair<int, ItemOnHero> pair in itemsOnHero)
        {
            if (pair.Value.heroID != 0)
            {
                count++;
            }
        }
        return count;
    }
}

/*
 * Fills the craft panel for one item: its name and stat, the item it crafts into, and four
 * component slots, enabling the craft button only when crafting is possible. startCraft then sends
 * the target item's index through ItemObjectsController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemCraft : MonoBehaviour
{
    public ItemSlot[] slots;
    public ItemSlot resSlot;

    public TextMeshProUGUI Name;
    public TextMeshProUGUI Desc;
    public Text NameTarget;
    public Text Count;
    public Button craftButton;

    private int ID;

    public void setItemCraft(Item item)
    {
        // ID is the index of the item this one crafts into, or -1 when it has no next craft.
        ID = OnlineBuffer.Instance.itemsDB[item.itemID].itemNextCraft;

        //Set Name & Desc
        TextController.Instance.SetText(Name, TextController.Instance.getText(item.Name), TextController.TextParams.NONE);
        TextController.Instance.SetText(Desc, TextController.Instance.getText(item.Desription), TextController.TextParams.ISMUSEO);
        Desc.text += " ";
        Desc.text += OnlineBuffer.Instance.itemsDB[item.itemID].StatValueString;
        NameTarget.text = string.Empty;

        if (ID != -1)
        {
            string Pretext = MainController.CurrentLanguage == 14 ? " )" + OnlineBuffer.Instance.itemsDB[ID].StatValueString + "(" : " (" + OnlineBuffer.Instance.itemsDB[ID].StatValueString + ")";
            Desc.text += Pretext;
            NameTarget.text = "<color=yellow>" + OnlineBuffer.Instance.itemsDB[ID].NameWithoutColor + "</color>";
        }

        resSlot.setParams((ID == -1) ? null : OnlineBuffer.Instance.itemsDB[ID], true);

        int tempCount = item.itemCount;
        int isthereCount = 0;
        // The first itemCount slots are shown as owned; for example itemCount 2 with four slots
        // marks two owned and two greyed, and the label reads 2 / 4.
        for (int i = 0; i < slots.Length; i++)
        {
            if (tempCount > 0)
            {
                isthereCount++;
                
            }
            slots[i].setParams(item, true, (tempCount > 0), false);
            tempCount--;
        }
        Count.text = "<color=yellow>" + TextController.Instance.getText("Label_Exist_Count") + " " + isthereCount + " / 4</color>\n (" + "+" + item.countOnHero() + " " + TextController.Instance.getText("Label_Clothed") + ")";


        // Crafting needs all four components and a craft target.
        craftButton.interactable = (isthereCount == 4 && ID != -1);
    }

    public void startCraft()
    {
        ItemObjectsController.Instance.sendCraft(ID);
    }
}

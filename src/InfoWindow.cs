/*
 * Fills and positions the cloth info popup for an item in a numbered slot, and hides it again on
 * an empty click. The popup is reached through the static Instance set in Awake, and showing it
 * also turns on the inventory's ClothInfoPanel and a help-close overlay.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoWindow : MonoBehaviour
{
    public TextMeshProUGUI NameLabel;
    public TextMeshProUGUI Description;
    public GameObject HelpClosePanel;
    public static InfoWindow Instance;
    Vector3 TopPosition = new Vector3(0.93f, 110f);
    Vector3 BottomPosition = new Vector3(0.93f, -80f);

    void Awake()
    {
        Instance = this;
    }

    public void SetData(Item MyItem, int SlotID)
    {
        // Slots 1 and 6 place the popup at BottomPosition (y = -80); every other slot puts it at
        // TopPosition (y = 110).
        if (SlotID == 1 || SlotID == 6)
        {
            GetComponent<RectTransform>().localPosition = BottomPosition;
        }
        else
        {
            GetComponent<RectTransform>().localPosition = TopPosition;
        }
        TextController.Instance.SetText(NameLabel, MyItem.Name, TextController.TextParams.NONE);
        TextController.Instance.SetText(Description, MyItem.DescriptionOld, TextController.TextParams.NONE);
        Inventory.Instance.ClothInfoPanel.SetActive(true);
        HelpClosePanel.SetActive(true);
    }

    public void ClearData(Hero TempHero)
    {
        NameLabel.text = string.Empty;
        Description.text = string.Empty;
    }

    public void Close()
    {
        if (UIDRAGGER.Instance.EmptyClick)
        {
            Inventory.Instance.ClearAllButtons();
            Inventory.Instance.ClothInfoPanel.SetActive(false);
            HelpClosePanel.SetActive(false);
        }
    }



}

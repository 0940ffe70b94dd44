using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

/// <summary>
/// Shows one craftable item in the right panel: its icon, name and description, and how many of the
/// four needed components are owned.
/// </summary>
public class RightPanelItem : MonoBehaviour {

	[Header("Fields")]
	public Text countLabel;
	public Image itemIco;
	public Image itemBG;
	public TextMeshProUGUI description;
	public Material greyMaterial;

	[HideInInspector]
	public int itemID;
	private ItemObjectsController itemObject;
	public int count;

	void Awake()
	{
		itemObject = ItemObjectsController.Instance;
	}

	//Заполняем информацией
	public void setItem(Item item)
	{
		itemID = item.itemID;
		itemIco.sprite = item.ico;

		string text = item.Name + "\n" + item.DescriptionOld;
		
		TextController.Instance.SetText(description,text,TextController.TextParams.NONE);

		// A count of 4 shows in full color. Counts from 1 to 3 are greyed. At 0 the materials are
		// left as they were.
		count = item.countOfItemsToCraft();
		countLabel.text = count + "/4";

		if(count>0)
		{
			setStatus(count == 4);
		}
	}

	//проверяем достаточно ли компонентов
	public void setStatus(bool isActive)
	{
		itemIco.material = isActive ? null : greyMaterial;
		itemBG.material = isActive ? null : greyMaterial;
	}

	public void itemPressed()
	{
		// The panel's itemID is used to find the item's componentID, which opens the craft panel.
		itemObject.showItemCraftPanel(OnlineBuffer.Instance.itemsDB[itemID].componentID);
	}
}

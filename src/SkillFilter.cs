/*
 * Selects an inventory filter by SkillID and shows its count from InventoryItems.CountData at
 * index SkillID - 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillFilter : MonoBehaviour {
	public Text CountLabel;
	public int SkillID;
	public static SkillFilter Instance;
	
	void Awake () 
	{
		Instance = this;
	}

	public void SetFilter()
	{
		InventoryItems.Instance.SelectFilter(SkillID);
		Inventory.Instance.ResetFilterPanel.SetActive(true);
	}

	public void UpdateCount()
	{
		// IDs above 7 hold fractions shown as percentages, so "0.125" becomes 12.5%. Other IDs are
		// rounded to two decimals. The string is parsed by Convert.ToSingle.
		string Count = (SkillID > 7)?(System.Math.Round(System.Convert.ToSingle(InventoryItems.Instance.CountData[SkillID - 1])*100f,2)).ToString():(System.Math.Round(System.Convert.ToSingle(InventoryItems.Instance.CountData[SkillID - 1]),2)).ToString();
		CountLabel.text = (SkillID > 7)?Count + "%":Count;
	}
}

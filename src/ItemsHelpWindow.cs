/*
 * Fills a single shared help popup for an item, showing the selected hero's stats with the item's
 * effect added. SetData reads the hero from the card that ProfileItems.SelectedMember points to,
 * resets the labels through ClearData, and then writes each label through TextController. Close
 * clears the inventory button state and hides both the window and its close panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemsHelpWindow : MonoBehaviour {
	public TextMeshProUGUI NameLabel;
	public TextMeshProUGUI Description;
	public TextMeshProUGUI PoweLabel;
	public TextMeshProUGUI AgilityLabel;
	public TextMeshProUGUI IntellectLabel;
	public GameObject HelpClosePanel;

	public static ItemsHelpWindow Instance;
	
	void Awake()
	{
		Instance = this;
	}

	public void SetData(Item MyItem)
	{
		// ProfileItems must already have a selected member that carries a MiniProfile, or this
		// lookup fails.
		Hero TempHero = ProfileItems.Instance.SelectedMember.GetComponent<MiniProfile>().MyHero;
		float PowerValue = TempHero.Strength;
		float AgilityValue = TempHero.Agility;
		float IntellectValue = TempHero.Intellect;
		ClearData(TempHero);
		// Only stat id 3 changes the numbers, adding the rounded value to all three stats and
		// turning them green. For example, Strength 10 with a value of 2.4 gives 12.
		if(MyItem.ItemStatID == 3)
		{
			PowerValue += Mathf.RoundToInt(MyItem.ItemStatValue);
			AgilityValue += Mathf.RoundToInt(MyItem.ItemStatValue);
			IntellectValue += Mathf.RoundToInt(MyItem.ItemStatValue);
			PoweLabel.color = Color.green;
			AgilityLabel.color= Color.green;
			IntellectLabel.color = Color.green;
		}
		// A stat that changed gets a "+" prefix, so 12 shows as ": +12". If the value rounds to 0,
		// the totals stay equal and no "+" appears, yet the labels are still green.
		TextController.Instance.SetText(PoweLabel,TextController.Reverse(PowerValue == TempHero.Strength ?  ": " + PowerValue.ToString() : ": +" + PowerValue.ToString()),TextController.TextParams.NONE);
		TextController.Instance.SetText(AgilityLabel,TextController.Reverse(AgilityValue == TempHero.Agility ?  ": " + AgilityValue.ToString() : ": +" + AgilityValue.ToString()),TextController.TextParams.NONE);
		TextController.Instance.SetText(IntellectLabel,TextController.Reverse(IntellectValue == TempHero.Intellect ?  ": " + IntellectValue.ToString() : ": +" + IntellectValue.ToString()),TextController.TextParams.NONE);
		TextController.Instance.SetText(NameLabel,MyItem.Name,TextController.TextParams.NONE);
		TextController.Instance.SetText(Description,MyItem.DescriptionOld,TextController.TextParams.NONE);
		HelpClosePanel.SetActive(true);
	}

	public void ClearData(Hero TempHero)
	{
		PoweLabel.color = Color.white;
		AgilityLabel.color= Color.white;
		IntellectLabel.color = Color.white;
		NameLabel.text = "" ;
		Description.text = "";
	}


	public void Close()
	{
		Inventory.Instance.ClearAllButtons();
		gameObject.SetActive(false);
		HelpClosePanel.SetActive(false);
	}
}

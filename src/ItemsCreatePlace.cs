/*
 * Builds one item-level group in a list: a title numbered by its sibling position, a height chosen
 * by item count, and a lookup of item slots by id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemsCreatePlace : MonoBehaviour {

	public GameObject ItemsPoint;
	public Text Title;
	public int Count;
	public List<int> FixedSize = new List<int>();
	
	void Start ()
	{
		// The level number is the sibling index plus one, so the third child shows 3 in yellow
		// between the two localized labels.
		Title.text = TextController.Instance.getText("Label_Items") + " <color=yellow>" + (transform.GetSiblingIndex() + 1).ToString() + "</color> " + TextController.Instance.getText("Label_Lvl");
	}

	public void SetSize()
	{
		// Count 0–4 uses FixedSize[0], 5–8 uses FixedSize[1] and 9 or more uses FixedSize[2], so
		// the list needs three entries.
		if(Count < 5)
		{
			GetComponent<LayoutElement>().preferredHeight = FixedSize[0];
		}
		else if(Count < 9)
		{
			GetComponent<LayoutElement>().preferredHeight = FixedSize[1];
		}
		else
		{
			GetComponent<LayoutElement>().preferredHeight = FixedSize[2];
		}
	}

	public ItemSlot getSlot(int id)
	{
		// Slots are looked for under the second child, and each of its children must carry an
		// ItemSlot. The first match by ItemID wins, and null means no slot has that id.
		RectTransform items = transform.GetChild(1).GetComponent<RectTransform>();
		for (int i = 0; i < items.childCount; i++) {
			if(items.GetChild(i).GetComponent<ItemSlot>().ItemID == id){
				return items.GetChild(i).GetComponent<ItemSlot>();
			}
		}
		return null;
	}
}

/*
 * Keeps a pool of panels, one per item in the database, and fills them with craftable items.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using System.Linq;
using UnityEngine.UI.Extensions;

public class RightScroll : MonoBehaviour {

	public Transform container;
	public GameObject prefab;

	public List<RightPanelItem> items = new List<RightPanelItem>();
	List<Item> existItems = new List<Item>();
	public void initScroll()
	{
		// initScroll must run before updateItems, which indexes the database by panel position.
		for (int i = 0, n = OnlineBuffer.Instance.itemsDB.Count; i < n; i++) {
			var it = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			it.transform.SetParent(container);
			it.transform.localScale = Vector3.one;
			
			items.Add(it.GetComponent<RightPanelItem>());
		}
	}

	public void updateItems()
	{
		existItems.Clear();

		for (int i = 0; i < items.Count; i++) {
			var item = OnlineBuffer.Instance.itemsDB[i];
			items[i].gameObject.SetActive(item.countOfItemsToCraft()>0);

			if(item.countOfItemsToCraft() > 0)
			{
				existItems.Add(item);
			}
		}

		// The sort puts the most owned components first and keeps database order for ties. For
		// example, counts of 1, 4 and 0 show as 4, then 1, and the third panel is hidden.
		existItems = existItems.OrderByDescending(t => t.countOfItemsToCraft()).ToList();

		for (int i = 0; i < items.Count; i++) {
			items[i].gameObject.SetActive(i < existItems.Count);
			if(i < existItems.Count)
				items[i].setItem(existItems[i]);
		}
	}
}

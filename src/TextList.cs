using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A drop-down list of text rows: the join types of the clan search (row i = JoinType i, 0 = all)
public class TextList : MonoBehaviour
{
	// gets the pressed row's TypeCard
	public Action<object> onMemberPress;
	public Func<int> getMemberCount;

	// a row: a Button with a Text
	public GameObject RowPrefab;
	public Transform Content;

	private List<GameObject> Rows = new List<GameObject>();

	void OnEnable()
	{
		Load();
	}

	void Load()
	{
		int count = getMemberCount != null ? getMemberCount() : 0;
		while (Rows.Count < count)
		{
			GameObject row = Instantiate<GameObject>(RowPrefab, Content);
			row.transform.localScale = Vector3.one;
			int index = Rows.Count;
			row.GetComponent<Button>().onClick.AddListener(() => Press(index));
			Rows.Add(row);
		}
		for (int i = 0; i < Rows.Count; i++)
		{
			Rows[i].SetActive(i < count);
			if (i < count)
				Rows[i].GetComponentInChildren<Text>().text = ClanController.Instance.GetTypeText((JoinType)i);
		}
	}

	public void Press(int index)
	{
		TypeCard card = new TypeCard();
		card.Type = (JoinType)index;
		if (onMemberPress != null)
			onMemberPress(card);
	}
}

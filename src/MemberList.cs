using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A scroll list of ListMember cards: makes them from CardPrefab under SlideObject, places them in a column or a row,
// reuses the few visible ones while the list scrolls (FixedSize) and selects the pressed one.
// Subclasses have their own Awake/Start/OnEnable, so the list sets itself up in SetParameters* and Load.
public class MemberList : MonoBehaviour
{
	public GameObject CardPrefab;
	// the scrolled content that holds the cards
	public GameObject SlideObject;
	public ScrollRect SlideArea;

	// the last pressed card
	public GameObject SelectedMember { get; set; }

	public event Action<ListMember> OnSelect;

	protected List<ListMember> CardList = new List<ListMember>();
	// false while the list slides, so that a drag does not count as a press
	protected bool AllowPress = true;
	// true: only the visible cards exist and show other elements while scrolling; false: one card per element
	protected bool FixedSize = true;
	// keep SlideObject between SlideObjMin and the end of the list
	protected bool UseMathClamp = false;
	protected Vector3 SlideObjMin;

	// card k stands at listTop -/+ listOffset * k
	private Vector3 listTop;
	private float listOffset;
	private int listVisible;
	// space after the last card
	private float listEndOffset;
	private bool listVertical = true;
	private bool listReady = false;
	// SlideObject's position when the list was set up (no scroll)
	private Vector3 slideStart;
	private int listCount;

	public void SetParametersVertical(Vector3 top, float offset, int visibleCount)
	{
		listVertical = true;
		SetParameters(top, offset, visibleCount);
	}

	public void SetParametersHorizontal(Vector3 left, float offset, int visibleCount)
	{
		listVertical = false;
		SetParameters(left, offset, visibleCount);
	}

	private void SetParameters(Vector3 start, float offset, int visibleCount)
	{
		listTop = start;
		listOffset = offset;
		listVisible = visibleCount;
		if (!listReady)
		{
			slideStart = SlideObject.transform.localPosition;
			listReady = true;
		}
	}

	public void SetRightOffset(float offset)
	{
		listEndOffset = offset;
	}

	public void SetBottomOffset(float offset)
	{
		listEndOffset = offset;
	}

	// Shows count elements: makes the missing cards, places them, hides those past the end and fills the others
	public void Load(int count)
	{
		listCount = count;
		if (!listReady)
			return;

		int size = FixedSize ? Mathf.Min(count, listVisible + 2) : count;
		while (CardList.Count < size)
		{
			GameObject go = Instantiate<GameObject>(CardPrefab, SlideObject.transform);
			go.transform.localScale = Vector3.one;
			CardList.Add(go.GetComponent<ListMember>());
		}

		int first = GetFirstIndex(count);
		for (int i = 0; i < CardList.Count; i++)
		{
			PlaceCard(CardList[i], first + i, count);
		}

		RectTransform content = SlideObject.transform as RectTransform;
		if (content != null)
		{
			Vector2 size2 = content.sizeDelta;
			if (listVertical)
				size2.y = listOffset * count + listEndOffset;
			else
				size2.x = listOffset * count + listEndOffset;
			content.sizeDelta = size2;
		}

		UpdateCards(count);
	}

	public virtual void UpdateCards(int memberCount)
	{
		foreach (ListMember card in CardList)
		{
			if (card.Index < memberCount)
				card.UpdateInfo();
		}
	}

	private void PlaceCard(ListMember card, int index, int count)
	{
		card.Index = index;
		if (listVertical)
			card.transform.localPosition = listTop - new Vector3(0f, listOffset * index, 0f);
		else
			card.transform.localPosition = listTop + new Vector3(listOffset * index, 0f, 0f);
		card.gameObject.SetActive(index < count);
	}

	// index of the element the first card shows at the current scroll
	private int GetFirstIndex(int count)
	{
		if (!FixedSize || listOffset <= 0f)
			return 0;
		int first = (int)Math.Floor(GetShift() / listOffset);
		return Mathf.Clamp(first, 0, Mathf.Max(0, count - CardList.Count));
	}

	// The ScrollRect moved: no press while it slides; the cards follow the scroll
	public void OnScroll(Vector2 dir, int count)
	{
		AllowPress = SlideArea.velocity.magnitude <= 1f;
		if (!listReady)
			return;

		if (UseMathClamp)
		{
			Vector3 pos = SlideObject.transform.localPosition;
			float length = Mathf.Max(0f, listOffset * (count - listVisible) + listEndOffset);
			if (listVertical)
				pos.y = Mathf.Clamp(pos.y, SlideObjMin.y, SlideObjMin.y + length);
			else
				pos.x = Mathf.Clamp(pos.x, SlideObjMin.x - length, SlideObjMin.x);
			SlideObject.transform.localPosition = pos;
		}

		if (FixedSize)
		{
			int first = GetFirstIndex(count);
			for (int i = 0; i < CardList.Count; i++)
			{
				ListMember card = CardList[i];
				if (card.Index != first + i)
				{
					PlaceCard(card, first + i, count);
					if (card.Index < count)
						card.UpdateInfo();
				}
			}
		}
	}

	// How far the list is scrolled along its axis (a card's place in the view = its local position + shift)
	public float GetShift()
	{
		Vector3 pos = SlideObject.transform.localPosition;
		return listVertical ? pos.y - slideStart.y : slideStart.x - pos.x;
	}

	// local y of the lowest visible place
	public float GetBottomY()
	{
		return listTop.y - listOffset * (listVisible - 1);
	}

	// A press on the list: selects the card under the pointer
	public virtual void OnPress()
	{
		if (AllowPress)
		{
			ListMember member = MainController.Instance.GetSelectedMember();
			if (member != null)
			{
				ClearAllSelects();
				member.Press();
				SelectedMember = member.gameObject;
				if (OnSelect != null)
					OnSelect(member);
			}
		}
	}

	public void ClearAllSelects()
	{
		foreach (ListMember card in CardList)
		{
			card.Reset();
		}
		SelectedMember = null;
	}

	// back to the start of the list, nothing selected
	public void ResetAll()
	{
		if (listReady)
		{
			SlideArea.StopMovement();
			SlideObject.transform.localPosition = slideStart;
		}
		ClearAllSelects();
		Load(listCount);
	}

	public bool IsAllowPress()
	{
		return AllowPress;
	}

	public void SetAllowPress(bool value)
	{
		AllowPress = value;
	}
}

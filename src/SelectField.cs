/*
 * Keeps keys in the order they were first added, with their texts by key; CurrentIndex points into
 * that order and the arrows wrap around it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A picker of one value among keyed texts (ClanEditor: join type, country); the arrows step through the values
public class SelectField : MonoBehaviour
{
	public Text Label;

	private List<int> Keys = new List<int>();
	private Dictionary<int, string> Values = new Dictionary<int, string>();
	private int CurrentIndex = 0;

	public void AddValue(int key, string text)
	{
		// A repeated key only replaces its text and keeps its first place.
		if (!Values.ContainsKey(key))
			Keys.Add(key);
		Values[key] = text;
		UpdateLabel();
	}

	public void SetCurrentKey(int key)
	{
		int index = Keys.IndexOf(key);
		if (index >= 0)
		{
			CurrentIndex = index;
			UpdateLabel();
		}
	}

	public int GetCurrentKey()
	{
		return Keys.Count > 0 ? Keys[CurrentIndex] : 0;
	}

	// arrow buttons
	public void Next()
	{
		if (Keys.Count > 0)
		{
			CurrentIndex = (CurrentIndex + 1) % Keys.Count;
			UpdateLabel();
		}
	}

	public void Prev()
	{
		if (Keys.Count > 0)
		{
			// Adding Keys.Count first keeps the value non-negative: with 3 keys, Prev from index 0
			// gives (0 + 3 - 1) % 3 = 2.
			CurrentIndex = (CurrentIndex + Keys.Count - 1) % Keys.Count;
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		Label.text = Values[Keys[CurrentIndex]];
	}
}

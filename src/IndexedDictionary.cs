using System.Collections.Generic;

// A dictionary of int keys that keeps the order in which the entries were added.
public class IndexedDictionary
{
	private List<int> Keys = new List<int>();
	private Dictionary<int, object> Values = new Dictionary<int, object>();

	public int Count
	{
		get { return Keys.Count; }
	}

	// a key that is already there throws, as Dictionary.Add does
	public void Add(int key, object value)
	{
		Values.Add(key, value);
		Keys.Add(key);
	}

	public bool ContainsKey(int key)
	{
		return Values.ContainsKey(key);
	}

	public object this[int key]
	{
		get { return Values[key]; }
	}

	public object ElementAtIndex(int index)
	{
		return Values[Keys[index]];
	}

	// position of the key in the order of adding, -1 if absent
	public int IndexOf(int key)
	{
		return Keys.IndexOf(key);
	}
}

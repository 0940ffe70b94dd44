using System.Collections.Generic;
using UnityEngine;

// The main scene's interface that the battle scene hides and the return to the map shows again.
public class StaticContent : MonoBehaviour
{
	public static StaticContent Instance;

	public List<GameObject> InterfaceObjects = new List<GameObject>();

	void Awake()
	{
		Instance = this;
	}

	public void ShowInterface(bool show)
	{
		foreach (GameObject ob in InterfaceObjects)
		{
			if (ob != null)
			{
				ob.SetActive(show);
			}
		}
	}
}

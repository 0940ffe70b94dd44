/*
 * Keeps only the Pool object at the given index active and hides the rest; an out-of-range index
 * hides them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageSwitcher : MonoBehaviour {
	
	public List<GameObject> Pool = new List<GameObject>();

	public void SetState(int state)
	{
		for(int i = 0; i<Pool.Count; i++)
		{
			GameObject cell = Pool[i];
			
			if(state == i)
			{
				cell.SetActive(true);
			}
			else
			{
				cell.SetActive(false);
			}
		}
	}
}

using UnityEngine;

// Finds the scene's object of type T the first time it is asked for (LockController.THIS.Get).
public class Singleton<T> where T : Object
{
	private T instance;

	public T Get
	{
		get
		{
			if (instance == null)
			{
				instance = Object.FindObjectOfType<T>();
			}
			return instance;
		}
	}
}

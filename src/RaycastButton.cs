/*
 * Lets code trigger the attached Button through Press, which runs its onClick listeners directly
 * without any pointer event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RaycastButton : MonoBehaviour 
{
	public void Press()
	{
		Button button = GetComponent <Button>();
		if (button != null)
		{
			button.onClick.Invoke();
		}
	}
}

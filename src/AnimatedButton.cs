/*
 * Swaps a UI Image between the inherited normal and selected sprites, and hides it while in the
 * normal state.
 */
using UnityEngine;
using UnityEngine.UI;
public class AnimatedButton : ButtonState {

	Image thisImage;
	Color TransparentColor = new Color(1, 1, 1, 0);
	// Use this for initialization
	void Start () {

		thisImage = GetComponent<Image>();

	}
		
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// State 0 shows normalSprite fully transparent and state 1 shows selectedSprite in opaque
	/// white. Any other value leaves the Image unchanged, and so does a call made before Start has
	/// found the Image.
	/// </summary>
	public void SetState(int state)
	{
		if(thisImage != null)
		{
			if(state == 0)
			{
				thisImage.sprite = normalSprite;
				thisImage.color = TransparentColor;
			}
			else
			if(state == 1)
			{
				thisImage.sprite = selectedSprite;
				thisImage.color = Color.white;
			}

		}

	}

}

using UnityEngine;

// The sprites of a button's states (AnimatedButton, the hire button, the league up/down arrow)
public class ButtonState : MonoBehaviour
{
	public Sprite normalSprite;
	public Sprite selectedSprite;
	// the second normal look (league down arrow)
	public Sprite normalAlternative;
}

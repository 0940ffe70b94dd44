using UnityEngine;

// Raycast target of a hero card in the team bar; HeroPanel presses the one under the pointer
public class PressPanel : MonoBehaviour
{
	public bool Press()
	{
		HeroCard card = GetComponentInParent<HeroCard>();
		return card != null && card.Press();
	}
}

using UnityEngine;
using UnityEngine.UI;

// A card of a MemberList: shows the data at Index, and its look by type (ListMemberTypes) and selection
public class ListMember : MonoBehaviour
{
	// the data index the card shows; set by the list
	public int Index { get; set; }

	public Image BackImage;
	// background sprites of the types listEnemy (normal), listFriend and listYou, and of the selected card
	public Sprite NormalSprite;
	public Sprite FriendSprite;
	public Sprite YouSprite;
	public Sprite SelectedSprite;

	// the current type, so that MakeReset restores it
	protected int currentType;

	public virtual void UpdateInfo()
	{
	}

	public virtual void SetType(int i)
	{
		// The type is kept before the sprite is set, so MakeReset after a selection restores it.
		currentType = i;
		// Any value other than listFriend and listYou gets the normal sprite.
		if (i == (int)ListMemberTypes.listFriend)
			BackImage.sprite = FriendSprite;
		else if (i == (int)ListMemberTypes.listYou)
			BackImage.sprite = YouSprite;
		else
			BackImage.sprite = NormalSprite;
	}

	public virtual void MakeSelected()
	{
		BackImage.sprite = SelectedSprite;
	}

	public virtual void MakeReset()
	{
		// Selecting never changes currentType, so reset returns to the type's look.
		SetType(currentType);
	}

	// the card was pressed
	public void Press()
	{
		MakeSelected();
	}

	// the card is no longer selected
	public void Reset()
	{
		MakeReset();
	}
}

/*
 * Fills the horizontal list of hero cards in the profile view and handles the selection that loads
 * a hero into the inventory. Create runs on every enable, builds one card per hero, and copies the
 * hero's class, id and icon into its MiniProfile. SetFirstHero and PressProfile mark a card as
 * selected and then call SetHero. Scroll uses the list's velocity to block presses while it is
 * moving fast.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileItems : MemberList
{
	public Transform LeftPoint;
	public Transform SlideObjStartPos;
	private int CardsCount;
	public static ProfileItems Instance;
	private bool Init;
	public float Offset = 10f;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		Create();
	}
	void Create()
	{	
		CardsCount = Player.Instance.AllHeroes.Count;

		SlideObjMin = SlideObjStartPos.localPosition;

		SetParametersHorizontal(LeftPoint.position,Offset, 6);
		FixedSize = false;
		UseMathClamp = true;

		// Load must create the cards before the loop, because the loop reads CardList by index.
		Load(CardsCount);

		for (int i = 0; i < CardsCount; i++) 
		{
			Hero TempHero = Player.Instance.AllHeroes[i];
			MiniProfile TempCard = CardList[i].GetComponentInChildren<MiniProfile>();
			TempCard.SetIcon(Storage.Instance.GetHeroMiniIcon(TempHero.BasicClass), true);
			TempCard.BasicClass = TempHero.BasicClass;
			TempCard.SubClass = TempHero.HeroSubClass;
			TempCard.HeroID = TempHero.ID;
			TempCard.MyHero = TempHero;
		}
		// Scrolling is enabled only when there are more than six cards.
		if(CardsCount > 6)
		{
			SlideArea.horizontal=true;
		}
		else
		{
			SlideArea.horizontal=false;		
		}
		Init = true;	
	}

	public void SetFirstHero(int HeroID)
	{
		ClearAllSelects();
		for (int i = 0; i < CardList.Count; i++) {
			if(CardList[i].GetComponentInChildren<MiniProfile>().HeroID == HeroID)
			{
				MiniProfile TempCard = CardList[i].GetComponentInChildren<MiniProfile>();
				TempCard.GetComponent<ListMember>().Press();
				SelectedMember = TempCard.gameObject;
				// Rarity 4 and above loads the hero with Gold set.
				bool Gold = TempCard.MyHero.RareLevel > 3;
				TempCard.SetHero(TempCard.MyHero, Gold);
				break;	
			}
		}
		// An empty first filter count means the filters have not been built yet.
		if(InventoryItems.Instance.CountData[0] == string.Empty)
		{
			InventoryItems.Instance.UpdateFilters();
		}
	}
	public void Scroll(Vector2 dir) 
	{
		// The passed direction is replaced by the list's actual velocity. Above 40, a drag is in
		// progress and presses are ignored.
		dir = SlideArea.velocity;
		if(dir.magnitude > 40f)
		{
			AllowPress = false;
		}
		else
		{
			AllowPress = true;
		}
	}

	public void PressProfile()
	{
		if(UIDRAGGER.Instance.CanSwithProfile)
		{
			// A nearly stopped list, at speed 3 or less, allows presses again.
			if(SlideArea.velocity.magnitude <= 3f)
			{
				AllowPress = true;
			}
			if(AllowPress)
			{
				OnPress();
				InventoryItems.Instance.ClearAllSelects();
				MiniProfile TempCard = SelectedMember.GetComponent<MiniProfile>();
				bool Gold = TempCard.MyHero.RareLevel > 3;
				TempCard.SetHero(TempCard.MyHero, Gold);
				InventoryItems.Instance.UpdateFilters();
			}
			
		}
	}
}

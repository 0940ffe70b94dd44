using UnityEngine;

// Buttons shown at a pressed hero card of the team bar
public class ManagePanel : MonoBehaviour
{
	// what the hero needs next
	public enum ButtonState
	{
		ClassLevel,
		NormalLevel,
		RarityLevel,
		MaxLevel
	}

	public static ManagePanel Instance;

	public GameObject ButtonsRoot;

	// subclass choice
	public GameObject ClassButton;

	// level up (hero window)
	public GameObject LevelButton;

	// rarity upgrade (hero window)
	public GameObject RarityButton;

	public GameObject ToTeamButton;

	public GameObject FromTeamButton;

	public bool ButtonsOpened { get; private set; }

	// card the buttons were shown for (kept after they hide)
	public HeroCard CurrentCard { get; private set; }

	public ButtonState CurrentState { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void ShowButtons(ButtonState state, HeroCard card, bool isChoosen)
	{
		CurrentCard = card;
		CurrentState = state;
		ButtonsOpened = true;

		ButtonsRoot.transform.position = card.transform.position;
		ClassButton.SetActive(state == ButtonState.ClassLevel);
		LevelButton.SetActive(state == ButtonState.NormalLevel);
		RarityButton.SetActive(state == ButtonState.RarityLevel);
		ToTeamButton.SetActive(!isChoosen);
		FromTeamButton.SetActive(isChoosen);
		ButtonsRoot.SetActive(true);
	}

	// smooth or at once: the buttons have no hide animation here
	public void HideButtons(bool smooth)
	{
		ButtonsOpened = false;
		ButtonsRoot.SetActive(false);
	}

	// the buttons, for the hero of CurrentCard

	public void OpenHeroWindow()
	{
		HideButtons(false);
		CurrentCard.OpenHeroWindow();
	}

	public void OpenClassWindow()
	{
		HideButtons(false);
		CurrentCard.OpenClassWindow();
	}

	public void OpenTraining()
	{
		HideButtons(false);
		CurrentCard.OpenTraining();
	}

	public void OpenInventoryWindow()
	{
		HideButtons(false);
		CurrentCard.OpenInventoryWindow();
	}

	public void OpenHeroStoreWindow()
	{
		HideButtons(false);
		CurrentCard.OpenHeroStoreWindow();
	}

	public void ToTeam()
	{
		HideButtons(false);
		CurrentCard.PressAddToTeam();
	}

	public void FromTeam()
	{
		HideButtons(false);
		CurrentCard.FromTeam();
	}
}

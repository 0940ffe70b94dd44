/*
 * Drives one team slot card: it shows a hero with level, name and portrait, or an empty,
 * purchasable or locked slot, and sends presses to the matching window, panel or purchase. SetHero
 * fills in the hero data, and SetState picks the visual state and records HasHero and SlotType.
 * Press reads those two fields to decide what a tap does. Several actions also finish a specific
 * tutorial step when the tutorial is at that step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeroCard : MonoBehaviour  {

	public Text LevelLabel;

	public Text NameLabel;

	public Image EmptyGrass;


    public Image EmptyFlag;

    public Text UpLabel;
     
	public Text NeedLevelLabel;
    
	public TextMeshProUGUI NeedLevelText;
    
	public TextMeshProUGUI EmptyGrassLabel;

	public Hero CurrentHero;

	private Vector3 HeroScale = new Vector3(1f, 1f, 1f);

	public GameObject ActiveState;

	public GameObject EmptyState;

	public GameObject DisabledState;

	public GameObject LockedState;

	public GameObject BuySlotState;

	public Text SlotPrice;

	public TextMeshProUGUI BuySlotText;

	public HeroProfile ProfileObject;

	public static HeroCard Instance;

	public GameObject StatusFlag;

	public Image GrassImages;

	public Material GreyMaterial;

    private GradientRunner GradientRunner;
	private CanvasGroup MyCanvasGroup;
	private bool showButtons = false;

	/// <summary>
	/// Set by SetState; true for states 1 and 2, the states that keep a hero.
	/// </summary>
	private bool HasHero = false;

	private bool TrainingAvaliable = false;

    public GameObject AddTeamButton;


	private int index;

	void Awake(){
		Instance = this;
	}

	// Use this for initialization
	void Start(){

		GradientRunner = StatusFlag.GetComponent<GradientRunner>();

		MyCanvasGroup = gameObject.GetComponent<CanvasGroup>();

    }

	public int Index
    {
        get { return index; }
        set { index = value; }
    }

	/// <summary>
	/// Set by SetState for empty slots: 1 for an owned empty slot, 2 for the next slot that can be
	/// bought, 0 otherwise. Press reads it when there is no hero.
	/// </summary>
	public int SlotType;

	public void SetHero(Hero h){
		CurrentHero = h;
		NameLabel.text = h.FullName.ToUpper();
		LevelLabel.text = h.Level.ToString();
		ProfileObject.SetScale(HeroScale);
		// Heroes that are not chosen get the grey portrait; the last argument passes whether
		// RareLevel is at least 4.
		Enums.ProfileType type = (CurrentHero.isChoosen)? Enums.ProfileType.Normal : Enums.ProfileType.Grey;
        ProfileObject.UpdateProfile(CurrentHero.BasicClass, CurrentHero.HeroSubClass, type, CurrentHero.RareLevel >= 4);
	}
    

	public void OpenHeroStoreWindow(){

		Interface.Instance.openHireWindow ();
	}

	public void OpenHeroWindow(){

		// Before the hero window opens, both level-up tutorial hints receive whether the hero is
		// still below level 5.
		AdditionalTutor.Instance.actionTutorialRepeating (AdditionalTutor.TutorialType.LevelUp1, 2, CurrentHero.Level < 5);
		AdditionalTutor.Instance.actionTutorialRepeating (AdditionalTutor.TutorialType.LevelUp2, 2, CurrentHero.Level < 5);

		Interface.Instance.OpenHeroWindow (CurrentHero);
	}

	public void OpenClassWindow(){

		Interface.Instance.SetCurrentHero (CurrentHero);
		Interface.Instance.OpenClassWindow ();

	}

	public void SetState(int state){
	

		// State 1 shows the hero normally with the animated flag. State 2 keeps the hero but hides
		// the portrait and greys the grass and flag. Any other value clears the hero and shows an
		// empty slot.
		if (state == 1) {
			ActiveState.SetActive (true);
			DisabledState.SetActive (false);
			EmptyState.SetActive (false);
            BuySlotState.SetActive(false);
            LockedState.SetActive(false);
			ProfileObject.SetVisible (true);
			GrassImages.material = null;
			HasHero = true;
			StatusFlag.GetComponent<GradientRunner>().enabled = true;
		} else if (state == 2) {
			EmptyState.SetActive (false);
			ActiveState.SetActive (true);
			DisabledState.SetActive (true);
			LockedState.SetActive (false);
			BuySlotState.SetActive (false);
			ProfileObject.SetVisible (false);
			GrassImages.material = GreyMaterial;
			StatusFlag.GetComponent<Image>().material = GreyMaterial;
			StatusFlag.GetComponent<GradientRunner>().enabled = false;
			HasHero = true;
		} 
        
		else {
			ActiveState.SetActive (false);
			DisabledState.SetActive (false);
			BuySlotState.SetActive (false);
			LockedState.SetActive (false);
			EmptyState.SetActive (true);
			CurrentHero = null;
			HasHero = false;
			GrassImages.material = GreyMaterial;

			int slotcount = Player.Instance.FirstSlotsCount;
			
			TeamSlot slot = BalanceController.Instance.GetSlot(slotcount);

			// Ownership is tested first, so a card within TeamSlots is an empty slot even if it
			// also matches FirstSlotsCount. With TeamSlots 3 and FirstSlotsCount 4, Index 2 gives
			// 1, Index 3 gives 2 and Index 5 gives 0.
			int slotType = 0;
			if (Index + 1 <= Player.Instance.TeamSlots) {
				//Empty hero
				slotType = 1;
           
			} else if (Index + 1 == slotcount) {
				//Buy slot
				slotType = 2;
			}

			SlotType = slotType;

			if (slotType == 1) {

				string s = TextController.Instance.getText (Enums.LabelType.Label_AddHero.ToString ());
				string newS = TextController.MakeEnter (s);
				TextController.Instance.SetText (EmptyGrassLabel, newS, TextController.TextParams.NONE);
				EmptyGrassLabel.gameObject.SetActive (true);
				UpLabel.gameObject.SetActive (false);
				NeedLevelLabel.gameObject.SetActive (false);

				EmptyGrass.material = null;
				EmptyFlag.material = null;
			} else if (slotType == 2) {
				// Without slot data the card stays in the plain empty state.
				if (slot != null) {

					//хватает уровень персонажа для покупки

					if (Player.Instance.Level >= slot.NeedLevel) {
						
						string s = TextController.Instance.getText (Enums.LabelType.Label_BuySlot.ToString ());
						string newS = TextController.MakeEnter (s);
						TextController.Instance.SetText (BuySlotText, newS, TextController.TextParams.NONE);
						SlotPrice.text = string.Empty + slot.NeedGold;

						NeedLevelLabel.gameObject.SetActive (false);
						EmptyGrassLabel.gameObject.SetActive (true);
						UpLabel.gameObject.SetActive (false);
						// The buy view replaces the empty view only here; SlotPrice shows the gold
						// the slot costs.
						EmptyState.SetActive (false);
						BuySlotState.SetActive (true);
					} else {
						//уровень не достаточный
						string s = TextController.Instance.getText (Enums.LabelType.Label_NeedLevel.ToString ());
						string newS = TextController.MakeEnter (s);
						TextController.Instance.SetText (NeedLevelText, newS, TextController.TextParams.NONE);
						// The locked view replaces the empty view and shows the level the player
						// must reach.
						NeedLevelLabel.text = slot.NeedLevel.ToString ();

						NeedLevelLabel.gameObject.SetActive (true);
						EmptyState.SetActive (false);
						LockedState.SetActive (true);
					}
				}

			} else if (slotType == 0) {
				NeedLevelLabel.gameObject.SetActive (false);
				UpLabel.gameObject.SetActive (false);
				EmptyGrassLabel.gameObject.SetActive (false);

				// Slots beyond the next purchasable one are greyed out and show no label.
				EmptyGrass.material = GreyMaterial;
				EmptyFlag.material = GreyMaterial;
			}

		}

		// Runs after every state. A chosen hero gets the flag highlight, and any exception is
		// logged rather than thrown; an unchosen hero gets a grey, still flag.
		if (CurrentHero != null) {
			if (CurrentHero.isChoosen) {
				try{
					ShowGradientFlag (true);
				}catch(Exception e){
					LogController.Log (e.ToString (), LogController.LogType.Error);
				}
			} else {
				StatusFlag.GetComponent<Image>().material = GreyMaterial;
				StatusFlag.GetComponent<GradientRunner>().enabled = false;
			}
		}

	}

	public void ShowGradientFlag(bool value){

	}


	public void OpenTraining(){
		Interface.Instance.showTrainingWindow (CurrentHero);


        if (TutorialController.InProgress && TutorialController.Step == 16)
        {
            TutorialController.Instance.FinishStep(16);
        }
	}

	public void OpenInventoryWindow(){
		Interface.Instance.OpenInventoryWindow ();
	}

	public bool Press(){
        // The selected hero is stored even for empty slots, where CurrentHero is null.
        Interface.Instance.SelectedHero = CurrentHero;
        // Each tutorial step is checked separately, so pressing a card completes whichever of
        // steps 15, 24 or 28 is current.
        if (TutorialController.InProgress)
        {
            if (TutorialController.Step == 15)
            {
                TutorialController.Instance.FinishStep(15);
            }

            if (TutorialController.Step == 24)
            {
                TutorialController.Instance.FinishStep(24);
            }

            if (TutorialController.Step == 28)
            {
                TutorialController.Instance.FinishStep(28);
            }
        }

        if (HasHero){

			if (CurrentHero != null) {

				// A hero that needs a subclass always gets the class buttons, even at max level.
				// Otherwise a hero below max level gets level buttons while HasRarityToUpgrade
				// holds for its level, and rarity buttons when it does not.
				if (!CurrentHero.IsMaxLevel () || CurrentHero.IsNeedSubclass()) {
					if (CurrentHero.IsNeedSubclass()) {
						ManagePanel.Instance.ShowButtons (ManagePanel.ButtonState.ClassLevel, this, CurrentHero.isChoosen);
					} else {
                        if (CurrentHero.HasRarityToUpgrade(CurrentHero.Level))
                        {
                            ManagePanel.Instance.ShowButtons(ManagePanel.ButtonState.NormalLevel, this, CurrentHero.isChoosen);
                        }
                        else
                        {
                            ManagePanel.Instance.ShowButtons(ManagePanel.ButtonState.RarityLevel, this, CurrentHero.isChoosen);
                        }
                        
					}
				} else {
					ManagePanel.Instance.ShowButtons (ManagePanel.ButtonState.MaxLevel, this, CurrentHero.isChoosen);
				}
			}
        }
        else if (SlotType==1){
               HeroPanel.Instance.ShowAddTeamHint();
        }

        else if (SlotType == 2 && Player.Instance.TeamSlots<BalanceController.MaxTeamSize){
            int slotcount = Player.Instance.FirstSlotsCount;

            TeamSlot slot = BalanceController.Instance.GetSlot(slotcount);
            if (slot!=null && Player.Instance.Level>= slot.NeedLevel)
            {
                // Outside the tutorial the player confirms through the buy dialog; during the
                // tutorial the purchase goes straight to the server.
                if (!TutorialController.InProgress)
                {
                    Interface.Instance.OpenBuySlot(slot.Index);
                }else{
                      ServerController.Instance.BuyTeamSlot();
                }
            }
        }

		return true;
	}
    
    public void ToTeam(){
		Player.Instance.AddToTeam(CurrentHero);

        if (TutorialController.InProgress && TutorialController.Step == 29)
        {
            TutorialController.Instance.FinishStep(29);
        }
	}

    /// <summary>
    /// Used by the add-to-team hint: adds the hero, which also finishes tutorial step 29 when it is
    /// current, then hides the hint.
    /// </summary>
    public void PressAddToTeam(){
        ToTeam();
        HeroPanel.Instance.HideAddTeamHint();
    }

    public void ShowAddTeamButton(){
		AddTeamButton.SetActive (true);
	}

    public void HideAddTeamButton(){
		AddTeamButton.SetActive (false);
    }

	public void FromTeam(){
		Player.Instance.RemoveFromTeam(CurrentHero);
	}
}

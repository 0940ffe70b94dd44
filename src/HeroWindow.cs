/*
 * Detail window for the hero stored in Interface.SelectedHero: it shows the portrait, stats,
 * rarity and class names, and exactly one of the level, class or rarity buttons. Showing the
 * window refreshes hero parameters and redraws it, and profile-change and hero-upgrade events from
 * MainController and ServerController also redraw or animate it. Next and Prev move the selection
 * through Player's heroes, LevelUp spends gold, and RarityUp opens a confirmation message.
 */
using UnityEngine;
using UnityEngine.UI;


public class HeroWindow : MonoBehaviour {

    public GameObject LevelButton;
    public GameObject ClassButton;
    public GameObject RarityButton;
    //Text

    public Text LevelLabel;

    public Text NameLabel1;

    public Text BasicLabel;

    public Text ClassLabel;

    public Text RarityLabel;

    public Text MightLabel;

    public Text AgilLabel;

    public Text IntLabel;


    public Text MightAddLabel;

    public Text AgilAddLabel;

    public Text IntAddLabel;


    public Text Speedlabel;

    public Text HpLabel;

    public Text ATKLabel;

    public Text LevelCost;

    public Text MaxRarityLabel;

    public Text NormalRarityLabel;

    public Hero CurrentHero;

    public HeroProfile ProfileObject;

    public ImageSwitcher EffectSwitcher;
    public static HeroWindow Instance;

    Vector3 HeroScale = new Vector3(0.8f, 0.8f, 1f);

    void Awake() {
        Instance = this;
    }

    void OnEnable() {
        Player.Instance.UpdateHeroParameters();
        UpdateWindow();
    }

    // Use this for initialization
    void Start() {
        // These handlers can fire while the window is hidden, which is why UpdateWindow checks
        // that the window is active.
        MainController.OnProfileChanged += UpdateWindow;
        ServerController.OnHeroUpgrade += LevelAnimation;
    }

    public void UpdateHero(){
        ProfileObject.UpdateProfile(CurrentHero.BasicClass, CurrentHero.HeroSubClass, Enums.ProfileType.Dynamic, true, false);        
    }

    /// <summary>
    /// Base stats captured by LevelUp before buying a level. ShowLevelUpResult subtracts them from
    /// the values it receives, so 10 before and 13 after shows +3.
    /// </summary>
    int OldStr, OldAgil, OldInt;


    /// <summary>
    /// Runs on ServerController.OnHeroUpgrade: refreshes both level-up tutorial hints with whether
    /// the hero is below level 5, then plays the portrait's level-up animation.
    /// </summary>
    public void LevelAnimation(){
   
		AdditionalTutor.Instance.actionTutorialRepeating (AdditionalTutor.TutorialType.LevelUp1, 2, CurrentHero.Level < 5);
		AdditionalTutor.Instance.actionTutorialRepeating (AdditionalTutor.TutorialType.LevelUp2, 2, CurrentHero.Level < 5);

        ProfileObject.LevelUpAnimation();
    }

    public void UpdateWindow() {

        // The selection is read before the guard, so CurrentHero follows Interface even when
        // nothing is redrawn.
        CurrentHero = Interface.Instance.SelectedHero;

        // this != null uses Unity's overloaded comparison, which is false once the component is
        // destroyed; together with activeInHierarchy it skips redraws of destroyed or hidden
        // windows.
        if (this != null && this.gameObject.activeInHierarchy && CurrentHero != null) {

            // Class numbers are 1-based, so BasicClass 1 selects effect state 0.
            int subIndex = CurrentHero.BasicClass-1;

            EffectSwitcher.SetState(subIndex);

            ProfileObject.SetScale(HeroScale);
            ProfileObject.UpdateProfile(CurrentHero.BasicClass, CurrentHero.HeroSubClass, Enums.ProfileType.Dynamic, CurrentHero.RareLevel>=4);        
			LevelLabel.text = CurrentHero.Level.ToString();

            NameLabel1.text = CurrentHero.FullName.ToUpper();

            MightLabel.text = CurrentHero.Strength.ToString();
            AgilLabel.text = CurrentHero.Agility.ToString();
            IntLabel.text = CurrentHero.Intellect.ToString();

            Speedlabel.text = CurrentHero.Speed.ToString();
            HpLabel.text = CurrentHero.Health.ToString();
            ATKLabel.text = CurrentHero.AttackPower.ToString();

            RarityLabel.text = TextController.Instance.getRarityText(CurrentHero.RareLevel).ToUpper();
            RarityLabel.color = Interface.Instance.GetColor(CurrentHero.RareLevel);

            SubClass subClass = BalanceController.Instance.getSubClass(CurrentHero.BasicClass, CurrentHero.HeroSubClass);
            string subClName = TextController.Instance.getText(subClass.BasicName);
            BasicLabel.text = subClName.ToUpper();

            string className = TextController.Instance.getText(subClass.ClassName);
            ClassLabel.text = className.ToUpper();

            // A pending subclass choice outranks everything else. Otherwise the level button shows
            // while HasRarityToUpgrade holds for the current level, and the rarity button shows
            // when it does not.
            if (CurrentHero.IsNeedSubclass())
            {
                ClassButton.SetActive(true);
                LevelButton.SetActive(false);
                RarityButton.SetActive(false);
            }

            else
            {
                if (CurrentHero.HasRarityToUpgrade(CurrentHero.Level))
                {
                    ClassButton.SetActive(false);
                    RarityButton.SetActive(false);
                    LevelButton.SetActive(true);

                    // The price is for the next level, so a level 7 hero shows the cost of level
                    // 8.
                    int levelCost = BalanceController.Instance.GetLevelPrice(CurrentHero.BasicClass, CurrentHero.Level + 1);
                    LevelCost.text = levelCost.ToString();
                }
                else
                {
                    ClassButton.SetActive(false);
                    LevelButton.SetActive(false);

                    // Heroes at max rarity still get the rarity button, with the max-rarity label
                    // instead of the normal one.
                    if (!CurrentHero.RarityStats.MaxRarity)
                    {
                        RareBonus rb = CurrentHero.GetNextRarity();
                        NormalRarityLabel.gameObject.SetActive(true);
                        MaxRarityLabel.gameObject.SetActive(false);
                    }
                    else
                    {
                        MaxRarityLabel.gameObject.SetActive(true);
                        NormalRarityLabel.gameObject.SetActive(false);
                    }
                    RarityButton.SetActive(true);
                }
            }
        }
    }

    public void ToSubclass(){
        Interface.Instance.CloseHeroWindow();
        Interface.Instance.OpenClassWindow();
    }


    public void CloseWindow() {
        Interface.Instance.CloseHeroWindow();
    }

    public void OpenTraining() {
        Interface.Instance.CloseHeroWindow();
        Interface.Instance.showTrainingWindow(CurrentHero);
    }

    public void Next() {
        // Player decides the order; a null result leaves the window on the current hero.
        Hero h = Player.Instance.getNextHero(CurrentHero);
        if (h != null) {
            Interface.Instance.SelectedHero = h;

            UpdateWindow();
        }

    }
    public void Prev() {
        Hero h = Player.Instance.getPrevHero(CurrentHero);

        if (h != null) {
            Interface.Instance.SelectedHero = h;
            UpdateWindow();
        }
    }

    public void LevelUp() {
        // Snapshots are taken before BuyLevel changes the hero.
        OldStr = CurrentHero.baseStr;
        OldAgil = CurrentHero.baseAgil;
        OldInt = CurrentHero.baseInt;

        int levelCost = BalanceController.Instance.GetLevelPrice(CurrentHero.BasicClass, CurrentHero.Level + 1);

        // With a cost of 500 and 320 gold, the shortfall shown is 180; Gold is cast to int before
        // subtracting.
        if (levelCost <= Player.Instance.Gold) {
            CurrentHero.BuyLevel();
            UpdateWindow();

        }
        else {
            int needs = levelCost - (int)Player.Instance.Gold;
            Interface.Instance.ShowNeedResource(needs, ResourceType.Gold);
        }
    }


    public void ShowLevelUpResult(int Strength, int Agil, int Intellect) {

        // The extra labels hide after one second. Invoke finds LabelUpResultOff by its name
        // string, so renaming that method stops the hiding.
        Invoke("LabelUpResultOff", 1f);

        MightAddLabel.gameObject.SetActive(true);
        AgilAddLabel.gameObject.SetActive(true);
        IntAddLabel.gameObject.SetActive(true);

        MightAddLabel.text = "+" + (Strength - OldStr);
        AgilAddLabel.text = "+" + (Agil - OldAgil);
        IntAddLabel.text = "+" + (Intellect - OldInt);

    }

    void LabelUpResultOff() {
        MightAddLabel.gameObject.SetActive(false);
        AgilAddLabel.gameObject.SetActive(false);
        IntAddLabel.gameObject.SetActive(false);
    }


    public void RarityUp() {

        RareBonus rb = CurrentHero.GetNextRarity();

        if (rb != null) {
            // Reached only when GetNextRarity returns a bonus. Message window 7 is cast to
            // UpRarityMessage, and the cast throws if that window is another type.
            UpRarityMessage m = (UpRarityMessage) Interface.Instance.GetMessageWindow(7);

            string rarityname = TextController.Instance.getText (rb.RarityName);

            string infoText = "Rarity upgrade to " + rarityname + " allows you to upgrade hero to " + rb.MaxLevel + " level";
            m.SetInfo(CurrentHero, infoText, rb.Price);
            Interface.Instance.ShowMessageWindow(m);
        }
    }
}

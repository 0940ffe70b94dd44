/*
 * Manages a scrolling strip of hero cards. It keeps a pooled list of card objects that grows to at
 * least eight, and fills the cards from the player's heroes whenever the user model or the team
 * changes. Chosen heroes take state 1. Unchosen heroes go only to cards past the first-slot count
 * and take state 2. Other cards are left empty with state 0. A click reaches PressPanel, which
 * raycasts the UI under the mouse and forwards the press to the card's PressPanel component. A
 * scroll with velocity above 1 blocks presses until the next mouse-down in Update allows them
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeroPanel : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake, and only that instance subscribes to user model updates.
    /// </summary>
    public static HeroPanel Instance;
    public ManagePanel ButtonPanel;
    public GameObject CardPrefab;
    public RectTransform HeroPanelRect;
    public Material ShineMaterial;
    public Material SimpleMaterial;
    public List<HeroCard> CardList = new List<HeroCard>();
    public ScrollRect ScrollPanel;

    private Vector3 InitPosition;
    private int HeroCount;
    private Vector2 LeftPosition = new Vector2(-337f, 0f);
    
    /// <summary>
    /// Minimum number of cards created, so the strip shows at least eight slots even when the
    /// player has fewer active cards.
    /// </summary>
    private int MinVisibleCards = 8;


    private float CardWidth = 134.3f;
    private int CardHeroCount;

    private float PressStartTime;
    private float PressDelay = 0.2f;
    private bool Loaded = false;
    private bool AllowPress = false;
    
    /// <summary>
    /// Instance ID of the PressPanel object last pressed, which tells a second tap on the same card
    /// apart from a tap on another card.
    /// </summary>
    private int selectedCard;
    
    private Hero TempHero;

    void Awake ()
    {
        if (Instance == null) {
            Instance = this;

            ServerController.OnUserModelUpdate += UpdatePanel;
        }
    }

    public void SetActiveMode(bool value)
    {
        HeroPanelRect.gameObject.SetActive(value);
    }

    public void HideButtons(bool smooth)
    {
        if (ButtonPanel.ButtonsOpened)
        {

            ButtonPanel.HideButtons(smooth);
        }
    }

    public void ShowAddTeamHint()
    {
        foreach (var c in CardList)
        {
            if (c.CurrentHero != null)
            {
                if (!c.CurrentHero.isChoosen)
                {
                    c.ShowAddTeamButton();
                }
            }
        }
    }

    public void HideAddTeamHint()
    {
        foreach (var c in CardList)
        {
            c.HideAddTeamButton();
        }
    }

    public void PressPanel()
    {
        if (AllowPress && Interface.InterfaceMode == 0 )
        {
            GameObject go = GetSelectedObject();
            if (go != null)
            {
                // When buttons are open, a tap on the same card closes them smoothly as a toggle.
                // A tap on another card closes them at once and presses the new card.
                if (ManagePanel.Instance.ButtonsOpened == true)
                {
                    if (selectedCard != go.GetInstanceID())
                    {
                        HideButtons(false);
                        PressHero();
                    }
                    else
                    {
                        HideButtons(true);
                    }
                }
                else
                {
                    HideButtons(false);
                    PressHero();
                }
            }
        }
    }

    private GameObject GetSelectedObject()
    {
        PointerEventData m_PointerEventData = new PointerEventData(EventSystem.current);
        //Set the Pointer Event Position to that of the mouse position
        m_PointerEventData.position = Input.mousePosition;

        //Create a list of Raycast Results
        List<RaycastResult> results = new List<RaycastResult>();

        //Raycast using the Graphics Raycaster and mouse click position
        EventSystem.current.RaycastAll(m_PointerEventData, results);

        foreach (RaycastResult res in results)
        {
            // Returns the first hit that has a PressPanel component, in the order RaycastAll
            // returns results.
            if (res.gameObject.GetComponent<PressPanel>())
                return res.gameObject;
        }
        return null;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {

            // Each new mouse-down allows pressing again after a scroll has blocked it.
            AllowPress = true;
        }
    }

    public void PressHero()
    {
        PressStartTime = Time.realtimeSinceStartup;
        GameObject go = GetSelectedObject();
        if (go != null)
        {
            go.GetComponent<PressPanel>().Press();
            selectedCard = go.GetInstanceID();
        }
    }

    void Start()
    {
        ServerController.OnTeamChange += UpdateAll;
    }

    public void UpdateAll()
    {
        LoadCards();
        UpdatePanel();
    }

    public void Load()
    {
        if (Player.Instance != null)
        {
            Loaded = true;
            // Cancels any pending invoke of UpdatePanel. LoadCards only creates and activates
            // cards, and UpdatePanel fills them.
            CancelInvoke("UpdatePanel");
            LoadCards();
        }
    }

    private void LoadCards()
    {
        CardHeroCount = Player.Instance.GetActiveCardCount();
        if (CardHeroCount < MinVisibleCards)
            CardHeroCount = MinVisibleCards;
        
        for (int i = 0; i < CardHeroCount; i++)
        {
            // Cards are pooled, so a prefab instance is created only when the list is too short.
            // For example, with 10 active cards and 8 existing ones, indices 8 and 9 are created.
            // Cards beyond the count are not deactivated here.
            if (i + 1 > CardList.Count)
            {
                GameObject go = Instantiate(CardPrefab, HeroPanelRect.position, Quaternion.identity);
                go.transform.SetParent(HeroPanelRect);
                // Scale is reset after reparenting because SetParent keeps the world scale by
                // default.
                go.transform.localScale = Vector3.one;
                CardList.Add(go.GetComponent<HeroCard>());
            }

            CardList[i].gameObject.SetActive(true);
        }
        CardHeroCount = Player.Instance.GetActiveCardCount();
        if (CardHeroCount < MinVisibleCards)
            CardHeroCount = MinVisibleCards;
    }

    public void UpdatePanel()
    {
        int index = 0, heroIndex = 0;
        if (Interface.InterfaceMode == 0 && Player.Instance != null)
        {
            // heroIndex advances only when a hero is placed, so a rejected unchosen hero is tried
            // again on the next card. With FirstSlotsCount 3 and heroes [chosen, unchosen], card 0
            // gets state 1, cards 1 and 2 stay empty, and card 3 gets the unchosen hero with state
            // 2.
            for (index = 0; index < CardList.Count; index++)
            {
                TempHero = Player.Instance.getHeroAtIndex(heroIndex);
                if (TempHero != null)
                {
                    if (TempHero.isChoosen == true)
                    {
                        CardList[index].SetHero(TempHero);
                        CardList[index].SetState(1);
                        heroIndex++;
                    }
                    else
                    {
                        if (CardList[index].Index + 1 > Player.Instance.FirstSlotsCount)
                        {
                            CardList[index].SetHero(TempHero);
                            CardList[index].SetState(2);
                            heroIndex++;
                        }
                        else
                            CardList[index].SetState(0);
                    }
                }
                else
                {
                    CardList[index].SetState(0);
                }
                CardList[index].Index = index;
            }
            MainController.TrainingAvaliable = TrainingController.Instance.IsTrainingsAvaliable();
        }
    }

    public void OnScroll(Vector2 Direction)
    {
        HideButtons(true);
        // The Direction argument is replaced by the scroll rect's current velocity, which alone
        // decides whether presses are blocked.
        Direction = ScrollPanel.velocity;
        if (Direction.magnitude > 1)
        {
            AllowPress = false;
        }
        else
        {
            AllowPress = true;
            
        }
    }    
}

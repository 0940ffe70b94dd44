/*
 * Builds and refreshes the inventory's item cards on top of the MemberList base, which supplies
 * CardList, SlideArea, AllowPress and press handling. ItemsCreate runs Create the first time and
 * afterwards only hides everything with ClearItems and shows owned items with UpdateItems. Cards
 * are parented under the Inventory's ItemLevels groups by item level, and each group's Count sizes
 * it. Scroll and FixedUpdate toggle AllowPress so taps during fast scrolling don't start a drag,
 * and SetClothBonuses keeps each hero's per-stat bonus lists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;



public class InventoryItems : MemberList
{
    public static InventoryItems Instance;
    [HideInInspector]
    public bool CanDrag = false;
    [HideInInspector]
    public Dictionary<int, Item> ThingsHero;
    [HideInInspector]
    public bool Init;
    [HideInInspector]
    public RectTransform FirstActiveCard;
    private int CardsCount;
    [HideInInspector]
    public bool CanAdd = true;
    public Sprite SelectSprite, NormalSprite;
    public float Offset = 10f;
    public GameObject HelpPanel;
    [HideInInspector]
    public string[] CountData = new string[12];
    public List<GameObject> SkillFilterButtons = new List<GameObject>();
  
    void Awake()
    {
        Instance = this;
    }

    
    void Start()
    {
        ThingsHero = OnlineBuffer.Instance.ClothAtUnit;
    }

    public void ItemsCreate()
    {
        if(!Init)
        {
            Create();
        }
        else
        {
            ClearItems();
            UpdateItems();
        }
    }

    public void Create()
    {
        List<Item> AllThings = OnlineBuffer.Instance.itemsDB;
        SetParametersVertical(new Vector3(0f, 0f), Offset, 4);
        FixedSize = false;
        UseMathClamp = true;
        Load(AllThings.Count);
        // After reversing, CardList[i] is paired with itemsDB[i], and UpdateItems relies on that
        // index match to find an item's card by its ID.
        CardList.Reverse();
        for (int i = 0; i < CardList.Count; i++)
        {
            Item TempItem = OnlineBuffer.Instance.itemsDB[i];
            ItemSlot ItemSlotObj = CardList[i].GetComponent<ItemSlot>();
            ItemSlotObj.IsInventoryItem = true;        
            ItemSlotObj.setParams(TempItem);
            // itemLevel is used as a 1-based index into ItemLevels, so level 1 cards go under
            // ItemLevels[0]; a level outside 1..ItemLevels.Length would throw.
            CardList[i].transform.SetParent(Inventory.Instance.ItemLevels[TempItem.itemLevel - 1].ItemsPoint.transform);
            CardList[i].transform.localScale = Vector3.one;
            OnlineBuffer.Instance.itemsDB[i].ItemCell = ItemSlotObj;
            if (!FirstActiveCard)
            {
                FirstActiveCard = CardList[i].GetComponent<RectTransform>();
            }
        }
        ClearItems();
        UpdateItems();
        // Init is still false here, so the first hero is selected only on the first build.
        if (!Init && ProfileItems.Instance && ManagePanel.Instance.CurrentCard)
        {
            ProfileItems.Instance.SetFirstHero(ManagePanel.Instance.CurrentCard.CurrentHero.ID);
        }
        Init = true;
    }
 
    public void ClearItems()
    {
        for (int i = 0; i < CardList.Count; i++)
        {
            CardList[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < Inventory.Instance.ItemLevels.Length; i++)
        {
            var Current = Inventory.Instance.ItemLevels[i];
            Current.gameObject.SetActive(false);
            Current.Count = 0;
            Current.SetSize();
        }
    }

    void FixedUpdate()
    {
        // Re-enables presses once the scroll has nearly stopped, after Scroll blocked them during
        // a fast swipe.
        if (SlideArea.velocity.magnitude < 1f && !AllowPress)
        {
            AllowPress = true;
        }
    }

    public void UpdateItems()
    {
        // Player.ItemsIDs lists the owned item IDs, which are also itemsDB and CardList indexes;
        // an empty list leaves every card and group hidden after ClearItems.
        List<int> TempThings = Player.Instance.ItemsIDs;
        if (TempThings.Count > 0)
        {
            CardsCount = TempThings.Count;
            for (int i = 0; i < CardsCount; i++)
            {
                int ID = TempThings[i];
                Item TempItem = OnlineBuffer.Instance.itemsDB[ID];
                ItemSlot ItemSlotObj = CardList[ID].GetComponent<ItemSlot>();
                ItemSlotObj.IsInventoryItem = true;
                ItemSlotObj.setParams(TempItem);

                var Current = Inventory.Instance.ItemLevels[TempItem.itemLevel - 1];
                Current.gameObject.SetActive(true);
                // Each owned item adds one to its level group; for example, owning two level-1
                // items leaves ItemLevels[0] active with Count 2.
                Current.Count++;
                Current.SetSize();

                CardList[ID].gameObject.SetActive(true);
                OnlineBuffer.Instance.itemsDB[i].ItemCell = CardList[i].GetComponent<ItemSlot>();
            }
            // Filter counts are only refreshed when a hero is selected in ProfileItems.
            if (ProfileItems.Instance != null && ProfileItems.Instance.SelectedMember)
            {
                UpdateFilters();
            }
        }
    }

    public void UpdateFilters()
    {
        CountData = ProfileItems.Instance.SelectedMember.GetComponent<MiniProfile>().MyHero.GetFilterInfo();
        foreach (GameObject SkillButt in SkillFilterButtons)
        {
            SkillButt.GetComponent<SkillFilter>().UpdateCount();
        }
    }

    public void SelectFilter(int SkillID)
    {
        for (int i = 0; i < CardList.Count; i++)
        {
            // Highlights only active cards whose item stat matches; others keep their sprite until
            // ResetFilter restores NormalSprite on all active cards.
            if (CardList[i].gameObject.activeSelf && CardList[i].gameObject.GetComponent<ItemSlot>().MyItem.ItemStatID == SkillID)
            {
                CardList[i].gameObject.GetComponent<Image>().sprite = SelectSprite;
            }
        }
    }

    public void SetClothBonuses(int StatID, Hero CurrentHero, float BonusValue, bool InPercent, bool Add, Item MyItem = null)
    {
        if (CurrentHero == null)
        {
            return;
        }
        ClothBonus TempBonus = new ClothBonus();
        TempBonus.BonusValue = BonusValue;
        TempBonus.InPersent = InPercent;
        CurrentHero.MyItemIDs.Clear();       
        if (Add)
        {
            // Bonuses are kept as a list per stat ID, so several items with the same stat stack as
            // separate entries.
            if (!CurrentHero.ClothBonuses.ContainsKey(StatID))
            {
                List<ClothBonus> TempList = new List<ClothBonus>();
                TempList.Add(TempBonus);
                CurrentHero.ClothBonuses.Add(StatID, TempList);
            }
            else
            {
                CurrentHero.ClothBonuses[StatID].Add(TempBonus);              
            }
        }
        else
        {
            if (CurrentHero.ClothBonuses.ContainsKey(StatID))
            {
                if (CurrentHero.ClothBonuses[StatID].Contains(TempBonus))
                {
                    CurrentHero.ClothBonuses[StatID].Remove(TempBonus);
                }
                // An emptied stat list is removed so the dictionary holds only stats with at least
                // one bonus.
                if (CurrentHero.ClothBonuses[StatID].Count == 0)
                {
                    CurrentHero.ClothBonuses.Remove(StatID);
                }
            }
        }
    }

    public void ResetFilter()
    {
        for (int i = 0; i < CardList.Count; i++)
        {
            if (CardList[i].gameObject.activeSelf)
            {
                CardList[i].gameObject.GetComponent<Image>().sprite = NormalSprite;
            }
        }
        Inventory.Instance.ResetFilterPanel.SetActive(false);
    }

    public void Scroll(Vector2 dir)
    {
        // The dir argument is overwritten by the SlideArea velocity; above 40 presses are blocked,
        // otherwise they are allowed.
        dir = SlideArea.velocity;      
        if (dir.magnitude > 40f)
        {
            AllowPress = false;
        }
        else
        {
            AllowPress = true;
        }
    }

    public void OpenHelpWindow(bool ClothHelpPanel = false, Item ClothItem = null, int SlotID = 0)
    {
        Item MyItem = null;
        // Without ClothHelpPanel the item comes from the selected card; with it, the cloth panel
        // opens and InfoWindow is filled only when an item is given, using SlotID to place it.
        if (!ClothHelpPanel)
        {
            HelpPanel.SetActive(true);
            MyItem = SelectedMember.GetComponent<ItemSlot>().MyItem;
            ItemsHelpWindow.Instance.SetData(MyItem);
        }
        else
        {
            Inventory.Instance.ClothInfoPanel.SetActive(true);
            if (ClothItem != null)
            {
                MyItem = ClothItem;
                InfoWindow.Instance.SetData(MyItem, SlotID);
            }
        }
        
    }

    private void BeginDrag()
    {
        CanAdd = true;
        OnPress();     
    }

   public void PressOnItem()
    {
        if (AllowPress)
        {
            AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.AddCloth, 3);
            ResetFilter();
            BeginDrag();
        }
    }


}

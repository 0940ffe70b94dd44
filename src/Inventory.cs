/*
 * Holds the inventory screen's hero stat labels, cloth containers and item-level groups, reached
 * through the static Instance set in Awake. Load walks the worn items from OnlineBuffer and
 * applies each one's stat bonus to the hero wearing it through InventoryItems.SetClothBonuses.
 * LoadHero writes a hero's stats to the labels and refreshes the profile. The serializable classes
 * at the end only group sprites for the Inspector.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public HeroProfile CurrentHeroProfile;
    public List<ClothContainer> ClothContainers = new List<ClothContainer>();
    public GameObject ClothInfoPanel;
    public Text HealthLabel, LevelLabel, AttackPowerLabel, RareLabel, NameLabel;
    public SelectCellImages SelectImages = new SelectCellImages();
    public BackgroundCloth ClothBacks = new BackgroundCloth();
    public ItemLevelImage LevelImages = new ItemLevelImage();
    public GameObject ResetFilterPanel, TutorialPanel;
    public static Inventory Instance;
    public ItemsCreatePlace[] ItemLevels;


    void Awake()
    {
        Instance = this;
    }


    void Start()
    {
        
    }

    public void Load()
    {
        // A copy of ClothAtUnit is iterated, and UsedSlots records every item-on-hero entry
        // already applied, keyed by its server ID.
        Dictionary<int, Item> TempThings = new Dictionary<int, Item>();
        Dictionary<int, Item.ItemOnHero> UsedSlots = new Dictionary<int, Item.ItemOnHero>();
        foreach(KeyValuePair<int, Item> pair in OnlineBuffer.Instance.ClothAtUnit)
        {
            TempThings.Add(pair.Key, pair.Value);
        }
        foreach (Hero TempHero in Player.Instance.AllHeroes)
        {
            foreach (KeyValuePair<int, Item> pair in TempThings)
            {
                foreach(KeyValuePair<int, Item.ItemOnHero> PairItemOnHero in pair.Value.itemsOnHero)
                {
                    if (TempHero.ID == PairItemOnHero.Value.heroID && !UsedSlots.ContainsValue(PairItemOnHero.Value))
                    {
                        // Stat IDs above 7 are percentage bonuses, matching Item.StatValueString;
                        // for example stat 8 is applied as a percent and stat 5 as a flat value.
                        bool IsPersent = false;
                        if (pair.Value.ItemStatID > 7)
                        {
                            IsPersent = true;
                        }
                        InventoryItems.Instance.SetClothBonuses(pair.Value.ItemStatID, TempHero, pair.Value.ItemStatValue, IsPersent, true, OnlineBuffer.Instance.ClothAtUnit[pair.Key]);
                        UsedSlots.Add(PairItemOnHero.Key, pair.Value.itemsOnHero[PairItemOnHero.Key]);
                        // Only the first matching entry of each item is applied per hero before
                        // moving on to the next item.
                        break;
                    }
                }
            }
        }
    }

    public void ClearAllButtons()
    {
        foreach(ClothContainer Container in ClothContainers)
        {
            Container.SetActiveCloseLabel(false);
        }
    }

    public ClothContainer FirstEmptyClothContainer()
    {
        foreach(ClothContainer Container in ClothContainers)
        {
            // A container counts as empty while its icon has no sprite; null is returned when
            // every container is filled.
            if(Container.Icon.sprite == null)
            {
                return Container;
            }
        }
        return null;
    }

    public void LoadHero(Hero TempHero, int BasicClassID, int SubClassID, Enums.ProfileType Type = Enums.ProfileType.Dynamic, bool Gold = false)
    {
        HealthLabel.text = TempHero.Health.ToString();
        AttackPowerLabel.text = TempHero.AttackPower.ToString();
        LevelLabel.text = TempHero.Level.ToString();
       
        NameLabel.text = TempHero.FullName;
        RareLabel.text = TextController.Instance.getRarityText(TempHero.RarityID);
        CurrentHeroProfile.UpdateProfile(BasicClassID, SubClassID, Type, Gold, true);
    }


    public void OpenHelpCloth()
    {
        ClothInfoPanel.SetActive(true);
    }


    public void OpenTutorial()
    {
        TutorialPanel.SetActive(true);
        // Opening the tutorial also reports the OpenInfoTnventory tutorial step as finished.
        AdditionalTutor.Instance.sendEndTutor(AdditionalTutor.TutorialType.OpenInfoTnventory);
    }

    public void CloseTutorial()
    {
        TutorialPanel.SetActive(false);
    }


}

[System.Serializable]
public class SelectCellImages
{
    public Sprite GreenSelect, RedSelect;
}

[System.Serializable]
public class ItemLevelImage
{
    public Sprite OneLevel, TwoLevel, ThreeLevel;
}

[System.Serializable]
public class BackgroundCloth
{
    public Sprite FillContainer, EmptyContainer;
}

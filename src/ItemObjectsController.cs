/*
 * Runs the crafting screen: a left list of ItemLevelController groups, a right scroll, and the
 * ItemCraft panel that replaces the scroll when an item is picked. sendCraft remembers the
 * requested index and asks the server; when OnlineBuffer raises OnItemCrafted, craftOK shows the
 * crafted-item window for that index and rebuilds both panels. Enabling the screen resets it and
 * advances the CraftCloth tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemObjectsController : MonoBehaviour
{
    public static ItemObjectsController Instance = null;
    public ItemLevelController[] itemLevels;
	public ItemCraft itemCraft;
	public RightScroll rightScroll;
	[Header("For crafted window")]
	public GameObject craftedWindow;
	public Image craftedItemIco;
	public Text craftedItemName;

	private bool isInited = false;
    private int curIndex = 0;
    public int CurIndex
    {
        get
        {
            return curIndex;
        }
    }
	public int craftIndex;


    void Awake()
	{
		// Only the first instance subscribes and initialises the scroll and level groups; the
		// subscription is removed in OnDestroy.
		if (Instance == null)
		{
			Instance = this;
			OnlineBuffer.OnItemCrafted += craftOK;

			rightScroll.initScroll();

			foreach (var itemLevel in itemLevels)
			{
				itemLevel.initLevel();
			}
		}
    }

	void OnEnable()
	{
		resetAll();
        AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.CraftCloth, 1);
    }
    void OnDisable()
    {
        AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.CraftCloth, 2);
        AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.CraftCloth, 3);
    }
    void OnDestroy()
    {
        OnlineBuffer.OnItemCrafted -= craftOK;
    }

    private int indexToLevelID(int id)
    {
        return OnlineBuffer.Instance.itemsDB[id].itemLevel - 1;
    }

	public void showItemCraftPanel(int index)
	{
        rightScroll.gameObject.SetActive(false);
        itemCraft.gameObject.SetActive(true);

        // The previously chosen slot loses its green outline before the new one gets it; curIndex
        // starts at 0, and both items must belong to a level group or getSlot returns null.
        itemLevels[indexToLevelID(curIndex)].getSlot(curIndex).listItemState(false);
        itemLevels[indexToLevelID(index)].getSlot(index).listItemState(true);

		itemCraft.setItemCraft(OnlineBuffer.Instance.itemsDB[index]);
        curIndex = index;
        AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.CraftCloth, 2);
    }
	
	private void setLeftSlots()
	{
		for(int i = 0; i < itemLevels.Length; i++)
		{
			itemLevels[i].updateItems();
		}
	}

	private void startInitRightPanel()
	{
        rightScroll.gameObject.SetActive(true);
        itemCraft.gameObject.SetActive(false);
        rightScroll.updateItems();
	}

    public void resetAll()
	{
		setLeftSlots();
		startInitRightPanel();
	}

	public void sendCraft(int index)
	{
		// craftIndex is kept so craftOK can show the item that was requested.
		craftIndex = index;
		ServerController.Instance.RequestItemCraft(index);
        
	}

	void craftOK()
	{
		showCraftedWindow();
		resetAll();
        
    }

	private void showCraftedWindow()
	{
		craftedWindow.SetActive(true);
        craftedItemIco.sprite = OnlineBuffer.Instance.itemsDB[craftIndex].ico;
        craftedItemName.text = OnlineBuffer.Instance.itemsDB[craftIndex].NameWithoutColor;
        AdditionalTutor.Instance.sendEndTutor(AdditionalTutor.TutorialType.CraftCloth);
    }
}

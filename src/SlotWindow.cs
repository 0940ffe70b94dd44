/*
 * Offers a team slot for gold. Its price comes from BalanceController for the slot index set
 * through SetSlotInfo. The window refreshes its price and starts the slot tutorial step on enable,
 * and checks for tutorial cancel on disable.
 */
using UnityEngine;
using UnityEngine.UI;


public class SlotWindow : MonoBehaviour
{
	public Text PriceLabel;

    private TeamSlot SlotInfo;

    /// <summary>
    /// Slot 3 is used until SetSlotInfo sets another index.
    /// </summary>
    private int CurrentIndex = 3;

    void OnEnable()
	{
        // UpdateWindow reads CurrentIndex, so SetSlotInfo must be called before the window is
        // enabled.
        UpdateWindow();
        AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.BuySlot,1);
    }

    private void OnDisable()
    {
        AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.BuySlot,2);
    }

    public void Buy()
	{
		// With enough gold it asks the server to buy and closes. Otherwise it shows the shortfall,
		// e.g. 500 needed and 320 held gives 180.
		if (SlotInfo.NeedGold <= Player.Instance.Gold)
		{
			ServerController.Instance.BuyTeamSlot();
			Close();
		}
		else
			Interface.Instance.ShowNeedResource(SlotInfo.NeedGold - Player.Instance.Gold, ResourceType.Gold);		
	}

    private void UpdateWindow()
	{
        SlotInfo = BalanceController.Instance.GetSlot(CurrentIndex);
        PriceLabel.text = SlotInfo.NeedGold.ToString();
    }

    public void SetSlotInfo (int index)
    {
        CurrentIndex = index;
    }

	public void Close()
	{
		Interface.Instance.CloseSlotWindow();
	}
	
}

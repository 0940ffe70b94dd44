/*
 * Shows one raid difficulty card. setCardPersonal or setCardClan writes the reward texts and
 * stores raidID. setRaidStatus then chooses the background sprite and which one of the search,
 * start and timer buttons appears. timerUpdater receives the shared countdown text each second,
 * and the two button handlers pass the stored raidID or the raid type on to RaidController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RaidCard : MonoBehaviour {

    public Text firstReardText;
    public Text secondRevardText;
    public Text raidName;
    public Text hpCount;
    public Image bg;
    
    public Button startSearchRaidButton;
    public Button startRaidButton;
    public GameObject raidTimerButton;
    public Text raidTimer;

    private int raidID;
    

    public void setCardPersonal(RaidsInfo.PersonalRaidRevard curRaidRevard, int difficulty)
    {
        // Taxes are refreshed first, so the gold reward uses the current TaxesPerHourBest. For
        // example, goldTaxPecent 0.5 with 200 per hour shows "100".
        MainController.Instance.UpdateTaxes();
        firstReardText.text = (curRaidRevard.goldTaxPecent * (float)MainController.TaxesPerHourBest).ToString();
        secondRevardText.text = curRaidRevard.magicDust.ToString();
        raidID = curRaidRevard.raidID;
        setRaidText(curRaidRevard.reward_hp_package,difficulty);
    }

    public void setCardClan(RaidsInfo curRaidInfo, int difficulty)
    {
        MainController.Instance.UpdateTaxes();
        // Only the first clan reward entry is used, so the list must not be empty.
        raidID = curRaidInfo.clanRaidRevard[0].raidID;
        // Builds two lines: "1 <item label>" and then "<item level> <level label>".
        firstReardText.text = StringConcatenator.Instance.Add("1 ").Add(TextController.Instance.getText("Label_Item")).Add("\n").Add(curRaidInfo.clanRaidRevard[0].item_level.ToString()).Add(" ").Add(TextController.Instance.getText("Label_Lvl")).getString();
        setRaidText(curRaidInfo.clanRaidRevard[0].reward_hp_package,difficulty);
    }

    private void setRaidText(int damageCount, int difficulty)
    {
        // The localization key ends with the difficulty number, so difficulty 2 reads
        // "Label_Raids_Difficulty2". The reward template has its "<x>" replaced by the HP package.
        raidName.text = TextController.Instance.getText("Label_Raids_Difficulty" + difficulty);
        hpCount.text = TextController.Instance.getText("Label_Reward_Info").Replace("<x>", damageCount.ToString());
    }
    
    /// <summary>
    /// Every call first resets to the inactive sprite with all buttons hidden, so a card never
    /// keeps buttons from an earlier state.
    /// </summary>
    public void setRaidStatus(bool isActive, bool isClan, bool isCurrent)
    {
        bg.sprite = RaidController.Instance.raidCardNonActiveSprite;
        startSearchRaidButton.gameObject.SetActive(false);
        startRaidButton.gameObject.SetActive(false);
        raidTimerButton.SetActive(false);

        int myRaidPoints = isClan
            ? Player.Instance.MyData.clanRaidPoints
            : Player.Instance.MyData.personalRaidPoints;
        int usersCount = isClan ? OnlineBuffer.Instance.RaidsClanMembers.Count : OnlineBuffer.Instance.RaidsPersonalMembers.Count;
        int curRaidID = isClan
            ? OnlineBuffer.Instance.CurrentClanRaid.RaidID
            : OnlineBuffer.Instance.CurrentPersonalRaid.RaidID;

        // There are three outcomes. If a raid is active and this card is its difficulty, the card
        // gets the active sprite and a status-driven button. If a raid is active for another
        // difficulty, the card stays gray with no buttons. If no raid is active, the card gets the
        // active sprite and the search button.
        if (isActive)
        {
            if (isCurrent)
            {
                bg.sprite = RaidController.Instance.raidCardActiveSprite;
                checkByType();
            }
        }else
        {
            bg.sprite = RaidController.Instance.raidCardActiveSprite;
            startSearchRaidButton.gameObject.SetActive(true);
        }


        // This local function captures isClan from the enclosing call.
        void checkByType()
        {
            OnlineBuffer.RaidModel.RaidErrorStatus status = isClan
                ? OnlineBuffer.Instance.CurrentClanRaid.isCanBePlayedClan()
                : OnlineBuffer.Instance.CurrentPersonalRaid.isCanBePlayedPersonal();
            switch (status)
            {
                    // When there are not enough mates, only a personal card shows the timer and a
                    // clan card shows no button. Any status not listed here also leaves all
                    // buttons hidden.
                    case OnlineBuffer.RaidModel.RaidErrorStatus.NOT_ENOUGHT_MATES:
                        if(!isClan)
                            raidTimerButton.SetActive(true);
                    break;
                    case OnlineBuffer.RaidModel.RaidErrorStatus.COOLDOWN:
                    raidTimerButton.SetActive(true);
                    break;
                    case OnlineBuffer.RaidModel.RaidErrorStatus.NOT_ENOUGHT_POINTS:
                        raidTimerButton.SetActive(true);
                    break;
                    case OnlineBuffer.RaidModel.RaidErrorStatus.RAID_READY:
                        startRaidButton.gameObject.SetActive(true);
                    break;
            }
        }
    }
    public void timerUpdater(string time)
    {
        raidTimer.text = time;
    }

    /// <summary>
    /// raidID comes from the most recent setCard call and serves as the key into the raid balance
    /// table.
    /// </summary>
    public void registerToRaid(bool isClanRaid)
    {
        RaidController.Instance.RegisterToRaid(raidID, isClanRaid);
    }

    /// <summary>
    /// The fight starts by raid type alone, and raidID is not passed on.
    /// </summary>
    public void strartRaid(bool isClanRaid)
    {
        RaidController.Instance.StartFight(isClanRaid);
    }
}

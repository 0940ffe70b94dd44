/*
 * Fills two account panels with user stats and lets the player pick one. SendResult copies the
 * chosen panel's texts into a confirm window and stores the choice. confirmOKPressed then calls
 * ServerController and switches to arena mode. SendResult has to run first, since the flag it sets
 * starts out false.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectGameUser : MonoBehaviour
{
    [System.Serializable]
    public struct UserPanel
    {
        public Text NameUser;
        public Text IdUser;
        public Text UserLevel;
        public Text SiegesCount;
        public Text HeroesCount;
        public Text goldAmount;
        public Text crystalsAmount;
    }
    public UserPanel RightUser;
    public UserPanel LeftUser;

    public Text confirmName;
    public Text confirmGold;
    public Text confirmLevel;

    /// <summary>
    /// True when the left panel was chosen; confirmOKPressed reads it to pick setNewAccount over
    /// savePrevAccount.
    /// </summary>
    private bool isSetNewAccount;

    

    public void SetData(bool IsSecondPanel, int HeroCount, int UserID, string UserName, int SiegesCount, int LevelUser, int gold, int crystals)
    {
        // UserPanel is a struct, so mPanel is a copy, but its Text fields are references, so these
        // writes reach the shown labels.
        UserPanel mPanel = IsSecondPanel ? RightUser : LeftUser;
        mPanel.HeroesCount.text = HeroCount.ToString();
        mPanel.IdUser.text = UserID.ToString();
        mPanel.NameUser.text = UserName;
        mPanel.SiegesCount.text = SiegesCount.ToString() ;
        mPanel.UserLevel.text = LevelUser.ToString();
        mPanel.goldAmount.text = gold.ToString();
        mPanel.crystalsAmount.text = crystals.ToString();
    }

    public void SendResult(bool leftPanel)
    {
        isSetNewAccount = leftPanel;

        // Picks the same panel that SetData filled with IsSecondPanel false, for leftPanel true.
        UserPanel mPanel = !leftPanel ? RightUser : LeftUser;
        confirmName.text = mPanel.NameUser.text;
        confirmGold.text = mPanel.goldAmount.text;
        confirmLevel.text = mPanel.UserLevel.text;


        Interface.Instance.OpenConfirmWindow();
        Interface.Instance.Chat.SetActive(true);        
    }

    public void confirmOKPressed()
    {
        // For example, SendResult(true) leads here to setNewAccount, and SendResult(false) leads
        // to savePrevAccount.
        if (isSetNewAccount)
            ServerController.Instance.setNewAccount();
        else
            ServerController.Instance.savePrevAccount();


        Interface.Instance.SetStatusMode(STATUS_MODES.STATUS_ARENA);
        Interface.Instance.CloseAllWindows();
    }
}

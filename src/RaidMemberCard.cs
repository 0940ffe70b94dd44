/*
 * Shows one raid member row with name, level, the icon of the user's last unit and a row of stars.
 * It stores the user id and the clan flag, so that pressing the row opens the users list for that
 * member through RaidController.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaidMemberCard : MonoBehaviour
{
    public Image heroIcon;
    public Text playerName;
    public Text playerLevel;
    public Image[] Stars;
    private int userID;
    private bool isClanUsers;
    
    public void setCard(PersonalRaidUser user, bool isClanUser,int StarsCount)
    {        

            isClanUsers = isClanUser;
            userID = user.User.UserID;
            playerName.text = user.User.UserName;
            playerLevel.text = user.User.Level.ToString();
            // The hero shown is the last entry of GetAllUnits.
            Hero mainHero = user.getUnit(user.GetAllUnits().Length - 1);
            heroIcon.sprite = Storage.Instance.GetHeroMiniIcon(mainHero.BasicClass);
            // SetNativeSize resizes the image to the pixel size of the new sprite.
            heroIcon.SetNativeSize();
            // All stars are hidden first and then the first StarsCount are shown. StarsCount must
            // not exceed Stars.Length, and SetStars returns up to 6.
            for (int i = 0; i < Stars.Length; i++)
                Stars[i].gameObject.SetActive(false);
            for (int i = 0; i < StarsCount; i++)
                Stars[i].gameObject.SetActive(true);
        
    }

    public void userPressed()
    {
        RaidController.Instance.openUsersList(isClanUsers, userID);
    }
}

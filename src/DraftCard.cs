/*
 * Fills one wave card in a raid battle: a wave counter and fill bar, the user's name and clan, and
 * localized health and damage labels. It then fires one of two animator triggers, chosen by
 * whether the clan is "NPC". RootOff later reads the clan label that SetInfo wrote, and hides
 * either the enemy team root or the player's team root to match.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class DraftCard : MonoBehaviour
{
    public Text Wave;
    public Image Indicator;
    public Text UserName;
    public Text UserClan;
    public Text UserHealth;
    public Text UserDamage;
    Animator MyAnimator;
    public void Awake()
    {
        MyAnimator = GetComponent<Animator>();
        // Unscaled time lets the card's animation keep playing while Time.timeScale is zero.
        MyAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    public void SetInfo(int AllWave, int CurrentWave, string UserName, string UserClan, float UserHealth,
        float UserDamage)
    {
        // The incoming wave index is zero-based. Wave 0 of 5 shows "1/5" and gives a fill of 1/5 =
        // 0.2, and the last wave (4) shows "5/5" with a full bar.
        CurrentWave++;
        Wave.text = CurrentWave + "/" + AllWave;
        this.UserName.text = UserName;
        this.UserClan.text = UserClan;
        this.UserHealth.text = TextController.Instance.getText("Label_HealthPoints") + ": " + UserHealth.ToString();
        this.UserDamage.text = TextController.Instance.getText("Label_Report1") + ": " + UserDamage.ToString();
        float fill = (float)CurrentWave / (float)AllWave;
        Indicator.fillAmount = fill;
        // This compares the UserClan parameter string, which shadows the Text field of the same
        // name.
        MyAnimator.SetTrigger(UserClan == "NPC" ? "PlayAnim" : "PlayMyAnim");

    }

    public void RootOff()
    {
        // This branch depends on SetInfo having run first, because it reads the label text rather
        // than a stored flag.
        if (UserClan.text == "NPC")
        {
            BattleInterface.Instance.RaidController.RootEnemyTeam.SetActive(false);
        }
        else
        {
            BattleInterface.Instance.RaidController.RootMyTeam.SetActive(false);
        }
    }

    private void DoPause()
    {
        
    }
}

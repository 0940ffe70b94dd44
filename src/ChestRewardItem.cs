/*
 * Fills one reward entry: sets the icon sprite and hands the description to TextController with no
 * extra text parameters.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ChestRewardItem : MonoBehaviour
{
    public Image ico;
    public TextMeshProUGUI description;

    public void setReward(Sprite ico, string description)
    {
        this.ico.sprite = ico;

        TextController.Instance.SetText(this.description, description, TextController.TextParams.NONE);
    }
}

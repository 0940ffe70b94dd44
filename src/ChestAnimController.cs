/*
 * Shows a won hero card over a Spine chest animation. setCurCard fills the card sprite and stat
 * texts, darkens blockPanel, subscribes to the animation's Complete event and plays the open
 * animation once on track 0. When that completes, AnimationFinished loops an idle animation on
 * track 1 and starts cardFall, which slides the card down and then shows its shine. OnDisable
 * clears the tracks, returns the skeleton to setup pose, unsubscribes and hides the shine and
 * panel, so the next setCurCard starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ChestAnimController : MonoBehaviour
{
    public SkeletonAnimation ChestAnimation;
    public Image blockPanel;
    public GameObject chestPanel;

    [Header("Working with card")]
    public RectTransform gordCard;
    public GameObject cardShine;
    public Image cardImage;
    public Sprite[] cardSprites;
    public float cardSpeed = 1.0f;
    private readonly Vector3 CARD_DESTINATION = new Vector3(0, 70, 0);

    [Header("Attributes")]
    public Text strength;
    public Text agility;
    public Text magic;
    public Text revardInfo;

    private string[] typeLabels = new string[] {
        "Unit1.Name",
        "Unit2.Name",
        "Unit3.Name",
        "Unit4.Name",
        "Unit5.Name",
    };

    private void OnEnable()
    {
        // Keeps the block panel transparent until setCurCard darkens it.
        blockPanel.color = new Color(0, 0, 0, 0);
    }

    private void OnDisable()
    {
        ChestAnimation.state.ClearTracks();
        ChestAnimation.skeleton.SetToSetupPose();
        // Matches the subscription in setCurCard, so each showing has one handler attached.
        ChestAnimation.state.Complete -= AnimationFinished;
        cardShine.SetActive(false);
        chestPanel.SetActive(false);
    }

    void AnimationFinished(Spine.AnimationState state, int trackIndex, int loops)
    {
        // Reacts only when the completed state's string equals the open animation name; other
        // completions are ignored.
        if (state.ToString().Equals("sunduk_cards_open"))
        {
            ChestAnimation.state.SetAnimation(1, "sunduk_cards_idle", true);
            StartCoroutine(cardFall());
        }
    }

    IEnumerator cardFall()
    {
        // MoveTowards never overshoots, so the card stops exactly at y = 70 and the loop ends.
        while (gordCard.localPosition.y > CARD_DESTINATION.y)
        {
            gordCard.localPosition = Vector3.MoveTowards(gordCard.localPosition, CARD_DESTINATION, cardSpeed * Time.deltaTime);
            yield return null;
        }
        cardShine.SetActive(true);
    }

    public void setCurCard(int cardIndex, Hero hero)
    {
        cardImage.sprite = cardSprites[cardIndex];
        strength.text = hero.Strength.ToString();
        agility.text = hero.Agility.ToString();
        magic.text = hero.Intellect.ToString();
        // BasicType runs from 1 to 5 and maps to indexes 0 to 4; for example BasicType 3 reads
        // "Unit3.Name".
        revardInfo.text = TextController.Instance.getText(typeLabels[(int)hero.BasicType - 1]) + " - " + hero.Level + " " + TextController.Instance.getText("Label_Lvl"); 

        blockPanel.color = new Color(0, 0, 0, 0.65f);
        chestPanel.SetActive(true);

        ChestAnimation.state.Complete += AnimationFinished;
        // Starts the card at y = 350, above its destination at y = 70, so cardFall has a distance
        // to cover.
        gordCard.transform.localPosition = new Vector3(0, 350, 0);
        ChestAnimation.state.SetAnimation(0, "sunduk_cards_open", false);
    }

}

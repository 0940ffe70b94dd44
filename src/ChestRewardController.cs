/*
 * Shows the items from an opened chest. showReward stores them and either plays the Spine open
 * animation first, when isStartWithChestAnim is set, or opens the panel at once. When the
 * animation completes, openRewardPanel waits half a second, hides the animation panel and creates
 * one prefab per item under content. OnDisable destroys those children and undoes the animation
 * setup, so each showing starts empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ChestRewardController : MonoBehaviour
{
    public GameObject itemPrefab;
    public RectTransform content;

    public GameObject rewardPanel;
	public GameObject animPanel;
	public SkeletonAnimation ChestAnimation;
	public bool isStartWithChestAnim = false;

    private Item[] rewardItems;

    private void OnEnable()
    {
        // Puts the content's top edge back at 0 so the list opens at its start.
        content.offsetMax = new Vector2(content.offsetMax.x, 0);
    }

    private void OnDisable()
    {
        int lastIndex = content.childCount - 1;
        for (int i = lastIndex; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        rewardPanel.SetActive(false);
		// Only the animated mode subscribed to Complete, so only it unsubscribes.
		if (isStartWithChestAnim) {
		    ChestAnimation.state.ClearTracks ();
		    ChestAnimation.skeleton.SetToSetupPose ();
			ChestAnimation.state.Complete -= AnimationFinished;
		}
    }

    public void showReward(Item[] items)
    {
        rewardItems = items;
		if (isStartWithChestAnim) {
			animPanel.SetActive(true);
			ChestAnimation.state.SetAnimation(0, "sunduk_Weapon_open", false);
			// Subscribes each time a reward is shown; OnDisable removes it again.
			ChestAnimation.state.Complete += AnimationFinished;
		} else {
			StartCoroutine(openRewardPanel());
		}
    }
		
	void AnimationFinished(Spine.AnimationState state, int trackIndex, int loops){
		if (state.ToString ().Equals ("sunduk_Weapon_open")) {
			StartCoroutine (openRewardPanel ());
		}
	}

	IEnumerator openRewardPanel(){
		// Gives the open animation half a second before the list appears; without it, no delay.
		yield return new WaitForSeconds(isStartWithChestAnim ? 0.5f : 0f);
		animPanel.SetActive (false);
		rewardPanel.SetActive(true);
		for (int i = 0; i < rewardItems.Length; i++) {
			GameObject rewardGO = GameObject.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity);
			rewardGO.GetComponent<ChestRewardItem>().setReward(rewardItems[i].ico, rewardItems[i].Name + "\n" + rewardItems[i].DescriptionOld);

			// Parents after creation so the entry joins the content layout, then sets half scale
			// in x and y.
			rewardGO.transform.SetParent(content);
			rewardGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0);
		}
	}

}

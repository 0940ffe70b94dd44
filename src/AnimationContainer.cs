using System;
using UnityEngine;

// Wraps a unit's Spine animation: plays the pose of its state and tells the unit when a prepare pose ends
// (OnPrepareReady), when each attack loop starts (OnShootStart) and when the death pose ends (OnDeathEnd).
public class AnimationContainer : MonoBehaviour
{
	public Spine.Unity.SkeletonAnimation HeroAnimation;
	// the hero class the unit shows (Hero.BasicClass)
	public int CurrentClass;
	public AnimationState State;

	public Action OnShootStart;
	public Action OnDeathEnd;
	public Action OnPrepareReady;

	private bool Paused = false;
	private bool Frozen = false;
	private bool SpellPose = false;

	void Awake()
	{
		// the unit's own skeleton
		Spine.Unity.SkeletonAnimation own = GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
		if (own != null)
		{
			HeroAnimation = own;
		}
		HeroAnimation.state.Complete += AnimationComplete;
	}

	// dir: 1 faces right (the player's side), -1 left; layer: depth from the screen position (higher = further back)
	public void SetAnimLayer(int dir, float layer)
	{
		MeshRenderer r = HeroAnimation.GetComponent<MeshRenderer>();
		if (r != null)
		{
			r.sortingOrder = -Mathf.RoundToInt(layer * 100f);
		}
	}

	public void SetState(AnimationState state)
	{
		State = state;
		SpellPose = false;
		PlayState();
		if ((State == AnimationState.Shoot || State == AnimationState.Shoot2) && HeroAnimation.timeScale > 0f && OnShootStart != null)
		{
			OnShootStart();
		}
	}

	private void PlayState()
	{
		switch (State)
		{
		case AnimationState.Wait:
			HeroAnimation.state.SetAnimation(0, "idle", true);
			break;
		case AnimationState.Run:
			HeroAnimation.state.SetAnimation(0, "run", true);
			break;
		case AnimationState.Shoot:
			HeroAnimation.state.SetAnimation(0, "attack", true);
			break;
		case AnimationState.Shoot2:
			HeroAnimation.state.SetAnimation(0, "attack2", true);
			break;
		case AnimationState.Prepare:
			HeroAnimation.state.SetAnimation(0, "prepare", false);
			break;
		case AnimationState.Death:
			HeroAnimation.state.SetAnimation(0, "death", false);
			break;
		case AnimationState.Disappear:
			HeroAnimation.state.SetAnimation(0, "disappear", false);
			break;
		}
	}

	private void AnimationComplete(Spine.AnimationState state, int trackIndex, int loops)
	{
		if (trackIndex != 0 || SpellPose)
		{
			return;
		}
		if (State == AnimationState.Prepare)
		{
			if (OnPrepareReady != null)
			{
				OnPrepareReady();
			}
		}
		else if (State == AnimationState.Shoot || State == AnimationState.Shoot2)
		{
			if (OnShootStart != null)
			{
				OnShootStart();
			}
		}
		else if (State == AnimationState.Death)
		{
			if (OnDeathEnd != null)
			{
				OnDeathEnd();
			}
		}
	}

	private void UpdateTimeScale()
	{
		HeroAnimation.timeScale = (Paused || Frozen) ? 0f : 1f;
	}

	// battle pause
	public void PauseAnim()
	{
		Paused = true;
		UpdateTimeScale();
	}

	public void ResumeAnim()
	{
		Paused = false;
		UpdateTimeScale();
	}

	// stun and spells: the pose stops where it is
	public void FreezeAnim()
	{
		Frozen = true;
		UpdateTimeScale();
	}

	public void UnFreeze()
	{
		Frozen = false;
		if (SpellPose)
		{
			SpellPose = false;
			PlayState();
		}
		UpdateTimeScale();
	}

	private void ShowSpellPose(string pose)
	{
		SpellPose = true;
		HeroAnimation.state.SetAnimation(0, pose, false);
		Frozen = true;
		UpdateTimeScale();
	}

	public void LightingSpell()
	{
		ShowSpellPose("lighting");
	}

	public void ArrowSpell()
	{
		ShowSpellPose("arrows");
	}

	public void FreezeSpell()
	{
		ShowSpellPose("freeze");
	}
}

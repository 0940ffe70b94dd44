using System.Collections.Generic;
using UnityEngine;

// Picture of a hero: one ProfileContainer child per class and subclass, shown for the hero's class
public class HeroProfile : MonoBehaviour
{
	public List<ProfileContainer> Profiles = new List<ProfileContainer>();

	// frame of gold heroes (rarity 4 and more)
	public GameObject GoldFrame;

	// grey cover of heroes not in the team
	public GameObject GreyCover;

	public GameObject LevelUpEffect;

	public void SetScale(Vector3 scale)
	{
		transform.localScale = scale;
	}

	public void UpdateProfile(int basicClass, int subClass, Enums.ProfileType type, bool gold, bool animated = true)
	{
		// the subclass picture, else the basic class one (ClassID 0)
		ProfileContainer shown = null;
		foreach (ProfileContainer profile in Profiles)
		{
			if (profile.BasicClassID == basicClass && profile.ClassID == subClass)
			{
				shown = profile;
			}
		}
		if (shown == null)
		{
			foreach (ProfileContainer profile in Profiles)
			{
				if (profile.BasicClassID == basicClass && profile.ClassID == 0)
				{
					shown = profile;
				}
			}
		}
		foreach (ProfileContainer profile in Profiles)
		{
			profile.gameObject.SetActive(profile == shown && type != Enums.ProfileType.Hiden);
		}

		GoldFrame.SetActive(gold && type != Enums.ProfileType.Hiden);
		GreyCover.SetActive(type == Enums.ProfileType.Grey);
	}

	public void SetVisible(bool value)
	{
		gameObject.SetActive(value);
	}

	public void LevelUpAnimation()
	{
		LevelUpEffect.SetActive(true);
		CancelInvoke("HideLevelUpEffect");
		Invoke("HideLevelUpEffect", 1f);
	}

	private void HideLevelUpEffect()
	{
		LevelUpEffect.SetActive(false);
	}
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A unit's card in the battle profile strip: class icon, 0..6 stars of power and the HP left.
public class BattleProfile : MonoBehaviour
{
	public Image Icon;
	public Image HealthFill;
	public List<GameObject> Stars = new List<GameObject>();
	public HeroAI Unit;

	public void SetHero(HeroAI hero)
	{
		Unit = hero;
		BattleIcon icon = BattleInterface.Instance.GetHeroIcon(hero.CurrentHero.BasicClass);
		if (icon != null)
		{
			Icon.sprite = icon.Icon;
		}
		UpdateInfo();
	}

	public void SetStars(int count)
	{
		for (int i = 0; i < Stars.Count; i++)
		{
			Stars[i].SetActive(i < count);
		}
	}

	public void UpdateInfo()
	{
		HealthFill.fillAmount = Mathf.Clamp01(Unit.GetHealthPercents());
	}
}

using UnityEngine;
using UnityEngine.UI;

// A spell button of the battle HUD: shows how full its spell is and casts it when pressed.
public class MagicSkill : MonoBehaviour
{
	public int ID;
	public Image FillImage;

	public MagicSkillStat GetSkillStat()
	{
		return BalanceController.GetMagicStat(ID);
	}

	public void SetFill(float fill)
	{
		FillImage.fillAmount = Mathf.Clamp01(fill);
	}

	// scene button (SpellBegin casts only when the mana counter pays the price)
	public void OnPress()
	{
		BattleInterface.Instance.SpellBegin(GetSkillStat());
	}
}

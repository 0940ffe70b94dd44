/*
 * Fills one hero row of the battle report from a BattleStatistic. SetInfo stores the stats, draws
 * two bars from the hero's damage, damage taken and miss totals, sets the name and icon, and shows
 * the total view. FilterData then swaps the shown number, caption and progress width to a single
 * stat, measured against the reference hero passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportCard : MonoBehaviour 
{
	public Text HeroName;
	public Text DamageLabel;
	public Text LabelType;
	public ColorBar EnemyDamageBar;
	public ColorBar MyDamageBar;
	public Image HeroIcon;

	public RectTransform MyProgressBar;

	private float StatSum;
	private BattleStatistic MyInfo;

	public void SetInfo(BattleStatistic info, BattleStatistic FirstHero)
	{
		MyInfo = info;

		// StatSum is rounded to a whole number; for example, Damage 30, DamageTaken 50 and MyMiss
		// 20 give 100, so the portions below are 0.3 and 0.5.
		StatSum = Mathf.RoundToInt(info.Damage + info.DamageTaken + info.MyMiss);

		float myDamagePortion = StatSum > 0 ? info.Damage * 100 / StatSum / 100 : 0;
		float heroDamagePortion = StatSum > 0 ? info.DamageTaken * 100 / StatSum / 100 : 0;

		// EnemyDamageBar gets only the damage portion while MyDamageBar gets both portions
		// together (0.8 in that example).
		EnemyDamageBar.SetProgress(myDamagePortion);
		MyDamageBar.SetProgress(myDamagePortion + heroDamagePortion);
	
		FilterData (0, FirstHero);
		// Heroes without a FullName fall back to the localized name of their basic class.
		if (info.hero.FullName == null) 
		{
			string className = info.hero.GetBasicClass().Name;
			HeroName.text = TextController.Instance.getText (className);
		} 
		else
		{
			HeroName.text = info.hero.FullName;
		}
		HeroIcon.sprite = Storage.Instance.GetHeroMiniIcon(info.hero.BasicClass);
	}
			
	/// <summary>
	/// The bar width is 308.55 times this hero's stat divided by the same stat of the reference
	/// hero; for example, with ID 0 a StatSum of 50 against a reference total of 200 gives relation
	/// 0.25 and a width of about 77.14. An ID outside 0 to 3 leaves the caption unchanged and the
	/// bar at zero width.
	/// </summary>
	public void FilterData(int ID, BattleStatistic FirstHero)
	{
		float maxWidth = 308.55f;

		int statPiece = 0;
		float relation = 0;
		switch (ID) {
		case 0:
			statPiece = Mathf.RoundToInt(StatSum);
			DamageLabel.text = string.Empty + statPiece;
			LabelType.text = TextController.Instance.getText("Label_Report4")+":" ;

			relation = statPiece / (FirstHero.Damage + FirstHero.DamageTaken + FirstHero.MyMiss);
			break;

		case 1:
			statPiece = Mathf.RoundToInt(MyInfo.Damage);
			DamageLabel.text = string.Empty + statPiece;
			LabelType.text = TextController.Instance.getText("Label_Report1")+":";

			relation = statPiece / FirstHero.Damage;
			break;

		case 2:
			statPiece = Mathf.RoundToInt(MyInfo.MyMiss);
			DamageLabel.text = string.Empty + statPiece;
			LabelType.text = TextController.Instance.getText("Label_Report3")+":";

			relation = statPiece / FirstHero.MyMiss;
			break;

		case 3:
			statPiece = Mathf.RoundToInt(MyInfo.DamageTaken);
			DamageLabel.text = string.Empty + statPiece;
			LabelType.text = TextController.Instance.getText("Label_Report2")+":";

			relation = statPiece / FirstHero.DamageTaken;
			break;
		}

		// nobody has any of it (0 / 0): no bar
		if (float.IsNaN(relation))
			relation = 0;
		float result = maxWidth * relation;
		MyProgressBar.SetWidth(result);
	}
}

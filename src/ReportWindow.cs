/*
 * Builds the battle report as two columns of ReportCard rows, one for the player's heroes and one
 * for the enemy's, from BattleController's analytics lists. SetFilter sorts both lists with the
 * comparer for the chosen stat, rebuilds every card through UpdateWindow, then applies the same
 * filter to each card. OnEnable runs it with filter 0, so each opening starts on the total view.
 * GetAnalytic's second argument picks the side, 0 for the player and 1 for the enemy, and each
 * side's entry at index 0 is the reference for bar widths.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ReportWindow : MonoBehaviour 
{
	public GameObject CardPrefab;
	public Transform PlayerCardPos;
	public Transform EnemyCardPos;
	public List<ReportCard> MyHeroesList = new List<ReportCard>();
	public List<ReportCard> EnemyHeroesList = new List<ReportCard>();


	void Awake () 
	{
		
	}

	void OnEnable()
	{
		SetFilter(0);
	}

	public void UpdateWindow()
	{
		// Old cards are destroyed and the lists cleared before rebuilding, so cards never pile up
		// across filter changes; Destroy takes effect at the end of the frame, but the lists are
		// emptied at once.
		foreach (var item in MyHeroesList) 
		{
			Destroy(item.gameObject);
		}
		foreach (var item in EnemyHeroesList) 
		{
			Destroy(item.gameObject);
		}
		MyHeroesList.Clear();
		EnemyHeroesList.Clear();

		// The reference is read once from index 0, so every card on this side is scaled against
		// the same hero.
		BattleStatistic firstHero = BattleController.Instance.GetAnalytic(0,0);
		for (int i = 0; i < BattleController.Instance.MyAnalytics.Count; i++) {

			BattleStatistic stat = BattleController.Instance.GetAnalytic(i,0);

			// Null entries are skipped, so MyHeroesList can be shorter than MyAnalytics and their
			// indices need not match.
			if(stat == null)
			{
				continue;
			}
				
			GameObject myCard = GameObject.Instantiate(CardPrefab, PlayerCardPos.position, CardPrefab.transform.rotation) as GameObject;
			myCard.transform.SetParent(PlayerCardPos);
			// The scale is reset after parenting because reparenting keeps the world transform and
			// can change the local scale.
			myCard.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
			myCard.GetComponent<ReportCard>().SetInfo(stat, firstHero);
			MyHeroesList.Add(myCard.GetComponent<ReportCard>());
		}

		BattleStatistic firstEnemy = BattleController.Instance.GetAnalytic(0,1);
		for (int i = 0; i < BattleController.Instance.EnemyAnalytics.Count; i++) {

			BattleStatistic stat = BattleController.Instance.GetAnalytic(i,1);

			if(stat == null)
			{
				continue;
			}
			GameObject enemyCard = GameObject.Instantiate(CardPrefab, EnemyCardPos.position, CardPrefab.transform.rotation) as GameObject;
			enemyCard.transform.SetParent(EnemyCardPos);
			enemyCard.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
			enemyCard.GetComponent<ReportCard>().SetInfo(stat, firstEnemy);
			EnemyHeroesList.Add(enemyCard.GetComponent<ReportCard>());
		}	
	}
	
	public void SetFilter(int ID)
	{
		switch (ID) {
		case 0:
			// Sorting must happen before UpdateWindow, which builds cards in list order and takes
			// index 0 as the reference.
			BattleController.Instance.MyAnalytics.Sort(new System.Comparison<BattleStatistic>(new TotalComparer().Compare));
			BattleController.Instance.EnemyAnalytics.Sort (new System.Comparison<BattleStatistic>(new TotalComparer().Compare));
			break;
		case 1:
			BattleController.Instance.MyAnalytics.Sort(new System.Comparison<BattleStatistic>(new StatisticComparer().Compare));
			BattleController.Instance.EnemyAnalytics.Sort(new System.Comparison<BattleStatistic>(new StatisticComparer().Compare));
			break;
		case 2:
			BattleController.Instance.MyAnalytics.Sort(new System.Comparison<BattleStatistic>(new MissComparer().Compare));
			BattleController.Instance.EnemyAnalytics.Sort(new System.Comparison<BattleStatistic>(new MissComparer().Compare));
			break;
		case 3:
			BattleController.Instance.MyAnalytics.Sort(new System.Comparison<BattleStatistic>(new MyDamageComparer().Compare));
			BattleController.Instance.EnemyAnalytics.Sort(new System.Comparison<BattleStatistic>(new MyDamageComparer().Compare));
			break;
		}

		// SetInfo inside UpdateWindow always shows the total view, and the loops below switch each
		// card to the chosen stat; an ID outside 0 to 3 skips the sort and leaves every bar at
		// zero width.
		UpdateWindow();

		for (int i = 0; i < MyHeroesList.Count; i++) {

			ReportCard card = MyHeroesList[i];
			card.FilterData(ID, BattleController.Instance.GetAnalytic(0,0));
		}

		for (int i = 0; i < EnemyHeroesList.Count; i++) {

			ReportCard card = EnemyHeroesList[i];
			card.FilterData(ID, BattleController.Instance.GetAnalytic(0,1));
		}

	}

	public void Close()
	{
		Interface.Instance.CloseReportWindow();
	}
}

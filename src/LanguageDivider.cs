/*
 * Shows or hides groups of objects depending on whether the current language is in each group's
 * list.
 */
using UnityEngine;
using System;

public class LanguageDivider : MonoBehaviour {

	public DividerData[] Components;
	public static LanguageDivider Instance;

	void Awake () {
		Instance = this;
	}

	public void SetParams()
	{
		for (int i = 0; i < Components.Length; i++) {
			// Each group's targets are active exactly when the current language, cast to
			// LangNumbers, appears in its Languages array. An empty array always hides them.
			SetAllTargets(Components[i].Targets, Array.IndexOf(Components[i].Languages, (LangNumbers)MainController.CurrentLanguage) != -1);
		}
	}

	public void SetAllTargets(GameObject[] Targets, bool Active)
	{
		for (int i = 0; i < Targets.Length; i++) {
			Targets[i].SetActive(Active);
		}
	}
	
	/// <summary>
	/// Groups are filled in the Inspector.
	/// </summary>
	[Serializable]
	public struct DividerData
	{
		public string ComponentName;
		public GameObject[] Targets;
		public LangNumbers[] Languages;
	}
}

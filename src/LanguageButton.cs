/*
 * Moves the settings window's glow to this button when it opens and its LangCode matches the
 * current language.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour {

	public int LangCode;

	void Start () {
		
	}
	void OnEnable()
	{
		if(MainController.CurrentLanguage == LangCode)
		{
	    	ShowSelect();
		}
	}
	public void ShowSelect()
	{
		// The glow takes this button's local coordinates as its own.
		SettingWindow.Instance.GlowRect.transform.localPosition = transform.localPosition;
	}
}

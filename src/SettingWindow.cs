using UnityEngine;

// The settings window; GlowRect marks the selected language button.
public class SettingWindow : MonoBehaviour
{
	public static SettingWindow Instance;

	public GameObject GlowRect;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}
}

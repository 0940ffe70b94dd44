using UnityEngine;

// The settings window: GlowRect marks the selected language button (LanguageButton); the sound and music
// sliders and the notifications switch keep their values in PlayerPrefs ("SoundVolume", "MusicVolume", "OnNotific").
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

	// sound slider
	public void SetSoundVolume(float value)
	{
		MainController.SoundVolume = value;
		PlayerPrefs.SetFloat("SoundVolume", value);
	}

	// music slider
	public void SetMusicVolume(float value)
	{
		MainController.MusicVolume = value;
		PlayerPrefs.SetFloat("MusicVolume", value);
		SoundController.Instance.SetMusicVolume(value);
	}

	// notifications switch: local notifications are scheduled on pause and quit only while it is on
	public void SetNotifications(bool on)
	{
		PlayerPrefs.SetString("OnNotific", on ? "on" : "off");
		MainController.Instance.startPushCheck = on;
	}
}

/*
 * Plays background music and one-shot sound effects through a single static instance. Start builds
 * a name-to-prefab lookup from SoundList and applies saved volumes. PlaySound spawns prefab copies
 * by name. Music fades are requested by FadeIn or FadeOut and then stepped on each physics tick in
 * FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{

    /// <summary>
    /// Set by the first controller to wake; later copies leave it unchanged.
    /// </summary>
    public static SoundController Instance;

    public Transform SoundRoot;
    public GameObject WorldMusic;
    public Dictionary<string, GameObject> SoundDictionary = new Dictionary<string, GameObject>();
    public List<GameObject> SoundList = new List<GameObject>();
    List<GameObject> SoundPool = new List<GameObject>();

    AudioSource MusicSource;
    private float FadeInSpeed = 0.1f;
    private float FadeOutSpeed = 0.3f;

    private float FadeMin;
    public enum FadeState { None, FadingOut, FadingIn }
	private FadeState fadeState;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadSounds();
        MusicSource = WorldMusic.GetComponent<AudioSource>();
        // Saved volumes default to 0.25 for music and 0.5 for effects and are mirrored into
        // MainController, which PlaySound and the fade-in read.
        float MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.25f);
        float SoundVolume = PlayerPrefs.GetFloat("SoundVolume", 0.5f);
        MainController.MusicVolume = MusicVolume;
        MainController.SoundVolume = SoundVolume;
        SetMusicVolume(MusicVolume);
    }

    public void GenerateAmbientSound(){
        if (Random.value >= 0.5f){
            // The integer overload excludes the upper bound, so names run from Animal0 to Animal5.
            int SoundInt = Random.Range(0,6);
            string SoundName = "Animal"+SoundInt;
            PlaySound(SoundName);
        }
    }

    public void PauseMusic()
    {
        MusicSource.Pause();
    }

    public void ResumeMusic(float music_delay)
    {
        if (!MainController.InBattle){
            // Calls the parameterless overload after music_delay seconds; nothing is scheduled
            // during battle.
            Invoke("ResumeMusic",music_delay);
        }
    }

    public void ResumeMusic()
    {
        FadeIn();
        MusicSource.Play();
    }

    public void FadeIn()
    {
        MusicSource.volume=0f;
        fadeState = FadeState.FadingIn;
    }

    public void FadeOut()
    {
        fadeState = FadeState.FadingOut;
    }

    public void SetMusicVolume(float value)
    {
        MusicSource.volume = value;
    }




    void LoadSounds()
    {
        foreach (GameObject SoundPrefab in SoundList)
        {
            // Add throws if two prefabs share a name.
            SoundDictionary.Add(SoundPrefab.name, SoundPrefab);
        }
    }

    public GameObject GetSound(string key)
    {
        if (SoundDictionary.ContainsKey(key))
        {
            return SoundDictionary[key];
        }
        return null;
    }

    public void PlaySound(string key)
    {
        GameObject SoundPrefab = GetSound(key);
        if (SoundPrefab != null)
        {
            GameObject sound = Instantiate(SoundPrefab, Vector2.zero, Quaternion.identity);
            float soundVol=MainController.SoundVolume;
            // Animal sounds follow the music volume at half strength, so a music volume of 0.25
            // gives 0.125.
            if (key.Contains("Animal")){
                soundVol=MainController.MusicVolume*0.5f;
            }
            sound.GetComponent<AudioSource>().volume = soundVol;
            SoundPool.Add(sound);
            sound.transform.SetParent(SoundRoot);
        }
    }

    void FixedUpdate()
    {
        if (fadeState == FadeState.FadingOut)
        {
            // FadeMin keeps its default of 0, so at 0.3 per second a volume of 0.25 fades out in
            // under a second.
            if (MusicSource.volume > FadeMin)
            {
                MusicSource.volume -= FadeOutSpeed * Time.deltaTime;
            }
            else
            {
                fadeState = FadeState.None;
            }
        }
        else if (fadeState == FadeState.FadingIn)
        {
            // Starting from 0 at 0.1 per second, reaching 0.25 takes about 2.5 seconds; a battle
            // starting ends the fade early.
            if (MusicSource.volume<MainController.MusicVolume && !MainController.InBattle)
            {
                MusicSource.volume += FadeInSpeed * Time.deltaTime;
            }
            else
            {
                fadeState = FadeState.None;
            }
        }
    }

}

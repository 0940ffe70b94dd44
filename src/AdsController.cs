/*
 * Singleton MonoBehaviour for rewarded ads; IsReady reports false.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class AdsController : MonoBehaviour
{
    public static AdsController Instance;

    private void Awake()
    {
        // A later instance leaves the first one in Instance.
        if (Instance == null)
            Instance = this;
    }

    public void ShowRewardAds()
    {
        string gameId = "rewardedVideo";

    }

    public bool IsReady()
    {
        return false;
    }
}

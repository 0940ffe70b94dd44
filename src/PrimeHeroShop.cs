/*
 * Links the premium hero shop to the carousel: each enable restarts the idle scroll, and each hero
 * from OnlineBuffer starts the prize spin.
 */
using UnityEngine;

public class PrimeHeroShop : MonoBehaviour
{
    public static PrimeHeroShop Instance;
    public PremiumHeroPrizeController heroPrize;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnEnable()
    {
        heroPrize.startScroll();
    }

    void Start()
    {
        OnlineBuffer.OnPremiumHeroGetInfo += getInfo;
    }

    void OnDestroy()
    {
        OnlineBuffer.OnPremiumHeroGetInfo -= getInfo;
    }

    private void getInfo(Hero hero)
    {
        heroPrize.startPrizeScroll(hero);
    }
}

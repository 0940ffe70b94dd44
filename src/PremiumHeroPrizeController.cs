/*
 * Runs the premium hero carousel. startScroll picks the next hero to reach x = 0 and the rightmost
 * hero, then runs scrollHeroes, which moves all heroes left, updates the offer cards for each hero
 * as it crosses 0 and pauses two seconds. startPrizeScroll replaces that with a spin that speeds
 * up until the won hero has wrapped around twice, then slows until it crosses 0 and fills the
 * unlock window through ChestAnimController. Closing the window resumes the idle scroll.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class PremiumHeroPrizeController : MonoBehaviour
{
    public GameObject heroUnlockWindow;

    public RectTransform[] heroes;
    public PrimeHeroCard[] heroCards;
    private RectTransform lastHero;
    private const int HERO_SPACING = 60;
    private bool isInited = false;

    public float moveSpeed = 3f;
    public float endPoint = -450f;
    public float fadeSpeed = 60f;
    /// <summary>
    /// Start value for the first comparison in startScroll, so heroes needs at least ten entries.
    /// </summary>
    private int curIndex = 9;

    /// <summary>
    /// Scene index per BasicType minus 1, one table per gender; indexToType maps each back, as 7
    /// for type 1 in the male table.
    /// </summary>
    private int[] heroMaleSceneIndexes = new int[] { 7, 4, 6, 0, 3 };
    private int[] heroFemaleSceneIndexes = new int[] { 9, 2, 1, 8, 5 };

    /// <summary>
    /// Rows are PrimeHeroCard index minus 1; column 0 is the primary stat value, column 1 the value
    /// for the others.
    /// </summary>
    public static int[,] statValue = new int[,] {   {150, 100},
                                                    {300, 150},
                                                    {500, 250},
                                                    {1250, 625} };

    private float calculateNewX(float heroWidth)
    {
        // Like ChestShop but with 60 units of spacing; for example, last at x = 300 and both 200
        // wide gives 300 + 100 + 100 + 60 = 560.
        return lastHero.localPosition.x + (lastHero.rect.width / 2) + (heroWidth / 2) + HERO_SPACING;
    }

    private bool movingToPos(float endPos, float speed, int choosenIndex = 0)
    {
        for (int i = 0; i < heroes.Length; i++)
        {
            heroes[i].localPosition = new Vector3(Mathf.MoveTowards(heroes[i].localPosition.x, endPos, speed * Time.deltaTime), 0, 0);
            if (heroes[i].localPosition.x <= endPoint)
            {
                heroes[i].localPosition = new Vector3(calculateNewX(heroes[i].rect.width), 0);
                lastHero = heroes[i];
                // Reports when the chosen hero wraps this frame; it returns at once, so heroes
                // after it in the array are not moved that frame.
                if (choosenIndex == i)
                {
                    return true;
                }                
            }
        }
        return false;
    }

    public void startScroll()
    {
        lastHero = heroes[0];
        for (int i = 0; i < heroes.Length; i++)
        {
            if (heroes[i].localPosition.x > 0)
            {
                // Keeps as curIndex the hero with the smallest x still right of 0, comparing
                // against whichever hero curIndex held before.
                if (heroes[i].localPosition.x < heroes[curIndex].localPosition.x)
                {
                    curIndex = i;
                }
            }
            if (heroes[i].localPosition.x > lastHero.localPosition.x)
            {
                lastHero = heroes[i];
            }
        }
        if (!isInited)
        {
            isInited = true;
            updateCards(indexToType(curIndex));
        }
        // Stops any idle or prize coroutine so two scrolls never move the heroes at once.
        StopAllCoroutines();
        StartCoroutine(scrollHeroes());
    }
    // Heroes Spawning logic. Mover to END releasing
    IEnumerator scrollHeroes()
    {
        while (true)
        {
            while (heroes[curIndex].localPosition.x > 0)
            {
                movingToPos(endPoint, moveSpeed, 0);
                yield return null;
            }
            updateCards(indexToType(curIndex));
            curIndex = curIndex == heroes.Length - 1 ? 0 : curIndex + 1;
            yield return new WaitForSeconds(2);
        }
    }

    public void startPrizeScroll(Hero hero)
    {
        StopAllCoroutines();
        StartCoroutine(prizeScroll(hero));
    }

    IEnumerator prizeScroll(Hero hero)
    {
        // Gender 1 uses the male table; BasicType 1 to 5 becomes row 0 to 4.
        int prizeIndex = curHeroIndex((int)hero.Gender, hero.BasicType - 1);
        int rounds = 2;
        // Opens the window without a hero, so the card is filled only after the spin.
        openCloseWindow(true);
        // the spin's own speed: the idle scroll's moveSpeed stays as it is when a close stops the spin
        float speed = moveSpeed;
        float targetSpeed = moveSpeed + 500f;

        // Each true from movingToPos means the prize hero wrapped around; two wraps end the fast
        // phase.
        while (rounds != 0)
        {
            if (movingToPos(endPoint, speed, prizeIndex))
            {
                rounds--;
            }
            // Speeds up by 400 units per second; with moveSpeed 3, speed reaches 403 after one
            // second and caps at 503.
            speed = Mathf.MoveTowards(speed, targetSpeed, 400 * Time.deltaTime);

            yield return null;
        }

        while (heroes[prizeIndex].localPosition.x > 0)
        {
            movingToPos(endPoint, speed, 0);
            // Slows toward 30 at fadeSpeed per second until the prize hero crosses 0.
            speed = Mathf.MoveTowards(speed, 30, fadeSpeed * Time.deltaTime);
            yield return null;
        }

        curIndex = prizeIndex;
        updateCards(indexToType(prizeIndex));
        yield return new WaitForSeconds(1);
        // The second call passes the hero, so the ChestAnimController card is filled.
        openCloseWindow(true, hero, prizeIndex);
    }

    public void closeButton()
    {
        openCloseWindow(false);
    }

    //SHOW PRIZE INFO LOGIC
    private void openCloseWindow(bool isOpen, Hero hero = null, int cardIndex = 0)
    {
        // Toggles the window only when its state differs.
        if (heroUnlockWindow.activeInHierarchy != isOpen)
        {
            heroUnlockWindow.SetActive(isOpen);
        }
        if (isOpen && hero != null)
        {
            heroUnlockWindow.GetComponent<ChestAnimController>().setCurCard(cardIndex, hero);
        }
        else if (!isOpen)
        {
            // Closing resumes the idle scroll, and startScroll also stops the prize spin.
            startScroll();
        }
    }

    private void updateCards(int index)
    {
        foreach(PrimeHeroCard heroCard in heroCards)
        {
            heroCard.updateAttributes(index);
        }
    }

    private int curHeroIndex(int gender, int type)
    {
        return gender == 1 ? heroMaleSceneIndexes[type] : heroFemaleSceneIndexes[type];
    }

    private int indexToType(int index)
    {
        // Unlisted indexes give 0.
        int type = 0;
        switch (index)
        {
            case 7:
            case 9:
                type = 1;
                break;
            case 2:
            case 4:
                type = 2;
                break;
            case 1:
            case 6:
                type = 3;
                break;
            case 0:
            case 8:
                type = 4;
                break;
            case 3:
            case 5:
                type = 5;
                break;
        }
        return type;
    }

    /// <summary>
    /// True when no other hero has a smaller x than the one at index.
    /// </summary>
    private bool isClosets(int index)
    {
        for (int i = 0; i < heroes.Length; i++)
        {
            if (i != index)
            {
                if (heroes[i].localPosition.x < heroes[index].localPosition.x)
                {
                    return false;
                }
            }
        }
        return true;
    }
}

/*
 * Runs an endless strip of chest previews. Awake caches the preview component on each transform.
 * scrollChest moves all of them left each frame until the tracked one passes x = 0, then tracks
 * the next one cyclically. Any preview that reaches endPoint is put right after lastChest and
 * shown a new random item. A bought chest, reported by OnlineBuffer.OnItemsBought, opens the
 * reward window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChestShop : MonoBehaviour {

    public float endPoint = -450f;
    public float moveSpeed;

    public RectTransform[] chestsTransforms;
    public GameObject itemRewardWindow;
    private ItepShopPreview[] chestsItems;

    private RectTransform lastChest;
    private List<int> ItemsIds = new List<int>();
    private int curIndex;

    void Awake()
    {
        chestsItems = new ItepShopPreview[chestsTransforms.Length];
        for (int i = 0; i < chestsTransforms.Length; i++)
        {
            chestsItems[i] = chestsTransforms[i].gameObject.GetComponent<ItepShopPreview>();
        }
    }

    void Start()
    {
        // The third transform seeds lastChest, the reference calculateNewX places recycled chests
        // after.
        lastChest = chestsTransforms[2];
        StartCoroutine(scrollChest());

        OnlineBuffer.OnItemsBought += chestOpened;
    }

    void OnDestroy()
    {
        OnlineBuffer.OnItemsBought -= chestOpened;
    }

    void OnEnable()
    {
        // On the first enable lastChest is still null and Start begins scrolling; deactivating the
        // object stops its coroutines, so later enables restart the scroll here.
        if(lastChest != null) StartCoroutine(scrollChest());
        for (int i = 0; i < chestsTransforms.Length; i++)
        {
            RandomItemShow(i, GetRandomItem());
        }
    }

    public Item GetRandomItem()
    {
        // Builds the candidate index list once and reuses it on later calls.
        if (ItemsIds.Count == 0)
        {
            List<int> TypeId = new List<int>()
            {
                1, 3, 4, 5, 6, 11, 13
            };
            for (int i = 0; i < OnlineBuffer.Instance.itemsDB.Count; i++)
            {
                // Keeps items whose level is 4 to 9 and whose stat type is in the list above.
                if (OnlineBuffer.Instance.itemsDB[i].itemLevel > 3 &&
                    OnlineBuffer.Instance.itemsDB[i].itemLevel < 10 &&
                    TypeId.Contains(OnlineBuffer.Instance.itemsDB[i].ItemStatID))
                {
                    ItemsIds.Add(i);
                }
            }
        }
        return OnlineBuffer.Instance.itemsDB[ItemsIds[Random.Range(0, ItemsIds.Count)]];
    }

    //Moving

    IEnumerator scrollChest()
    {
        while (true)
        {
            while (chestsTransforms[curIndex].localPosition.x > 0)
            {
                movingToPos(endPoint, moveSpeed);
                yield return null;
            }

            // Wraps to 0 after the last chest.
            curIndex = curIndex == chestsTransforms.Length - 1 ? 0 : curIndex + 1;
            yield return null;
        }
    }

    private bool movingToPos(float endPos, float speed)
    {
        for (int i = 0; i < chestsTransforms.Length; i++)
        {
            // Moves every chest toward endPos at speed units per second, forcing y and z to 0.
            chestsTransforms[i].localPosition = new Vector3(Mathf.MoveTowards(chestsTransforms[i].localPosition.x, endPos, speed * Time.deltaTime), 0, 0);
            if (chestsTransforms[i].localPosition.x <= endPoint)
            {
                // A chest at or past endPoint jumps to the right of lastChest and becomes the new
                // lastChest.
                chestsTransforms[i].localPosition = new Vector3(calculateNewX(chestsTransforms[i].rect.width), 0);
                lastChest = chestsTransforms[i];

                RandomItemShow(i, GetRandomItem());
            }
        }
        return false;
    }

    private float calculateNewX(float chestWidth)
    {
        // Places the chest edge to edge with the last one; for example, last at x = 200 with width
        // 100 and a chest 120 wide gives 200 + 50 + 60 = 310.
        return lastChest.localPosition.x + (lastChest.rect.width / 2) + (chestWidth / 2);
    }

    public void chestOpened(Item[] items)
    {
        itemRewardWindow.SetActive(true);
        itemRewardWindow.GetComponent<ChestRewardController>().showReward(items);
    }

    public void RandomItemShow(int Index, Item ItemShow)
    {
        chestsItems[Index].Set(ItemShow);
    }

}

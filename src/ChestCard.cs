/*
 * One chest offer in the shop. Start fills the price and localized name from the balance entry at
 * id and builds the drop preview; later enables rebuild the preview, since the player's level may
 * have changed. resetItemCardInfo shows at most three drop slots whose level range contains the
 * player's level and hides the others. buyItemsPack charges magic dust for chest 0 and crystals
 * for the rest, then either sends the server request or shows the shortfall.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestCard : MonoBehaviour
{
    public int id;
    public Text price;
    public Text ChestName;
    public ItemsFromChest[] itemsFromChest;
    private bool isInited = false;

    void OnEnable()
    {
        // OnEnable runs before the first Start, so the flag skips the rebuild until Start has set
        // things up.
        if (isInited)
        {
            resetItemCardInfo();
        }
    }

    void Start()
    {
        price.text = BalanceController.Instance.ChestShopInfo[id].chestCost.ToString();
        ChestName.text = TextController.Instance.getText("ItemChest"+(id+1));
        resetItemCardInfo();
        isInited = true;
    }

    private void resetItemCardInfo()
    {
        int j = 0;
        ChestShopStat chestStat = BalanceController.Instance.ChestShopInfo[id];
        for (int i = 0; i < chestStat.chestDrop.Length; i++)
        {
            if (chestStat.chestDrop[i].level_from <= (int)Player.Instance.Level && (int)Player.Instance.Level <= chestStat.chestDrop[i].level_to)
            {
                itemsFromChest[j].gameObject.SetActive(true);
                itemsFromChest[j].setItem(chestStat.getDropLevel(i), chestStat.getDropCount(i));
                j++;
            }

            // Stops after three slots, at the last entry, or after two slots when the next entry
            // starts a different level band; the bound check comes first, so i + 1 is read only
            // when it exists.
            if (j == 3 || chestStat.chestDrop.Length - 1 == i ||
                (j == 2 && chestStat.chestDrop[i].level_from != chestStat.chestDrop[i + 1].level_from))
            {
                break;
            }
        }
        // Hides every slot left unused; for example, one match leaves slots 1 and 2 hidden.
        for (; j < 3; j++)
        {
            itemsFromChest[j].gameObject.SetActive(false);
        }
    }
    public void buyItemsPack()
    {
        int curRes = id == 0 ? (int)Player.Instance.MagicDust : (int)Player.Instance.Crystals;
        ResourceType resType = id == 0 ? ResourceType.MagicDust : ResourceType.Crystals;

        if (curRes >= BalanceController.Instance.ChestShopInfo[id].chestCost)
        {
            // The server call gets the one-based chest number.
            ServerController.Instance.RequestItemChest(id + 1);
        }
        else
        {
            Debug.Log("Need more resources");
            // Passes the missing amount; for example, a cost of 100 with 60 held shows 40.
            Interface.Instance.ShowNeedResource(BalanceController.Instance.ChestShopInfo[id].chestCost - curRes, resType);
        }
    }

}

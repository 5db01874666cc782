/*
 * Runs the trade post menu for the Build_TradePost it was opened with. Opening stores that post,
 * frees the cursor and builds one UI_TradeButton for each entry in the post's current trade list;
 * CloseMenu restores the cursor and clears the reference. TryDoTrade swaps inventory items and
 * removes the trade, and ResetTrades charges credits so the post regenerates its list.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_TradePostManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one the trade and reset cards call.
    /// </summary>
    public static UI_TradePostManager instance;
    #region Info
    [System.Serializable]
    public class BiomeTrades
    {
        public string biomeName;
        public TradePostTradeInfo possibleTrades;
    }

    public BiomeTrades[] biomeTrades;
    #endregion

    public GameObject menuGO;
    public UI_TradeButton tradeButtonPrefab;
    public Transform tradesParent;
    public GameObject allTradesGO;
    public GameObject noMoreTradesGO;
    public GameObject allTimerGO;
    public TextMeshProUGUI timeLeftText;
    public TextMeshProUGUI priceResetText;

    [HideInInspector]
    public Build_TradePost build_tradePost;

    void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (build_tradePost != null)
        {
            // For 125.7 seconds left, seconds = 5 and minutes = 2, shown as 02:05.
            int seconds = (int)(build_tradePost._timeToResetTrades % 60);
            int minutes = (int)(build_tradePost._timeToResetTrades / 60);

            timeLeftText.text = minutes.ToString("D2") + ":" + seconds.ToString("D2");
        }
    }

    #region Menu Functions

    /// <summary>
    /// With _state false, only the menu object is hidden and CloseMenu does the rest. Opening needs
    /// a non-null post, because UpdateMenu reads its trade list.
    /// </summary>
    public void ToggleMenu(bool _state, Build_TradePost _build_tradePost = null)
    {
        // Toggle menu
        menuGO.SetActive(_state);
        if (_state)
        {
            //Hide Hotbar
            InventoryManager.instance.HideBars();

            build_tradePost = _build_tradePost;
            UpdateMenu();
            InteractManager.instance.ToggleInteractGroup(false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
            PlayerGarden.instance.inMenu = 6;
            PlayerGardenInventory.instance.ResetItemInHand();
        }
    }

    public void UpdateMenu()
    {
        // Children 0 and 1 stay as fixed content; only the trade cards from index 2 onward are
        // destroyed before the rebuild.
        for (int i = 2; i < tradesParent.childCount; i++)
        {
            Destroy(tradesParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < build_tradePost.currentTradesList.Length; i++)
        {
            UI_TradeButton newButton = Instantiate(tradeButtonPrefab, tradesParent);
            Build_TradePost.Trade trade = build_tradePost.currentTradesList[i];
            newButton.SetupInfo(i, trade.itemGive, trade.itemGiveQuantity, trade.itemReceive, trade.itemReceiveQuantity);
        }
        int priceReset = GetPriceReset();
        priceResetText.text = priceReset.ToString();

        ToggleNoMoreTrades(build_tradePost.currentTradesList.Length == 0);
    }

    public void TryDoTrade(GameObject _tradePostGO, int _listIndex, ItemInfo _itemInfo1, int _quantity1, ItemInfo _itemInfo2, int _quantity2)
    {
        // check to have the enough items
        if (InventoryManager.instance.itemsInInv[_itemInfo1.itemID] >= _quantity1)
        {
            AudioManager2.instance.PlaySound("Build_TradePost_BuyTrade");
            InventoryManager.instance.RemoveItemFromInv_NoUpdate(_itemInfo1, _quantity1);
            InventoryManager.instance.AddItemToInv(_itemInfo2, _quantity2, true);
            build_tradePost.RemoveTradeFromList(_listIndex);
            Destroy(_tradePostGO);
            // Renumbering waits one frame, until the destroyed card has left the hierarchy; the
            // remaining cards then get listIndex = child index - 2, which matches the shortened
            // list.
            StartCoroutine(nameof(UpdateTradeButtons));
            // childCount still counts the card destroyed above, because Destroy is deferred to the
            // end of the frame; with two fixed children, 3 or fewer means that card was the last
            // one.
            ToggleNoMoreTrades(tradesParent.childCount <= 3);
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    IEnumerator UpdateTradeButtons()
    {
        yield return null;

        for (int i = 2; i < tradesParent.childCount; i++)
        {
            tradesParent.GetChild(i).GetComponent<UI_TradeButton>().listIndex = i - 2;
        }
    }

    public void ResetTrades()
    {
        int priceReset = GetPriceReset();
        if (PlayerGarden.instance.credits >= priceReset)
        {
            AudioManager2.instance.PlaySound("Build_TradePost_BuyReset");
            PlayerGarden.instance.RemoveCredits(priceReset);
            build_tradePost.ResetTrades();
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    int GetPriceReset()
    {
        // With biome index 0 and variation 1, the price is 25 + round(33 * 1 * 2 * 1) = 91; index
        // 1 gives 25 + 198 = 223.
        return 25 + Mathf.RoundToInt(33 * (build_tradePost.isInBiomeIndex + 1) * (build_tradePost.isInBiomeIndex + 2) * build_tradePost.resetPriceVariation);
    }

    public void ToggleNoMoreTrades(bool _state)
    {
        noMoreTradesGO.SetActive(_state);
        allTradesGO.SetActive(!_state);
    }
    #endregion

    public ItemInfo[] GetTradeItems(int _biomeIndex)
    {
        ItemInfo[] newItems = new ItemInfo[2];

        ItemInfo[] itemsCanBeTraded = biomeTrades[_biomeIndex].possibleTrades.itemCanBeTradedList;

        // Draws random pairs up to 100 times until the two items differ, and returns null if no
        // distinct pair turns up, as when the list holds a single item.
        for (int i = 0; i < 100; i++)
        {
            ItemInfo item1 = itemsCanBeTraded[Random.Range(0, itemsCanBeTraded.Length)];
            ItemInfo item2 = itemsCanBeTraded[Random.Range(0, itemsCanBeTraded.Length)];

            if (item1 != item2)
            {
                newItems[0] = item1;
                newItems[1] = item2;
                return newItems;
            }
        }

        return null;
    }

    public void CloseMenu()
    {
        // Hides the menu first, then undoes the cursor, camera and interaction changes made when
        // it opened.
        ToggleMenu(false);

        InventoryManager.instance.ShowCurrentBar();

        InteractManager.instance.ToggleInteractGroup(true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;

        build_tradePost = null;
    }
}

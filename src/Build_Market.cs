/*
 * Runs a market build that periodically rolls trades from items the player owns. When upgrade 37's
 * flag is set, it also accumulates credits for the player to collect. Update counts down
 * _timeToResetTrades to regenerate trades and, with the upgrade, adds credits every 10 seconds.
 * Credits leave through TakeOutItems, TakeOutItemsFromClicker or ReturnItemsToPlayer. The market
 * UI reads currentTradesList, which GetNewTrades replaces and RemoveTradeFromList shrinks, and
 * only currCredits is saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class Build_Market : MonoBehaviour
{
    public float resetPriceVariation = 1f;

    [MinMaxSlider(1.0f, 10f)] public Vector2 numberOfTrades = new Vector2(2f, 4f);
    /// <summary>
    /// Range in seconds, from 3 to 10 minutes, from which each reset interval is drawn. The default
    /// is 4 to 6 minutes.
    /// </summary>
    [MinMaxSlider(60.0f * 3, 60.0f * 10)] public Vector2 timeToResetTrades = new Vector2(60f * 4, 60f * 6);

    public DoSimpleTween doSimpleTween;
    public AudioSource sfx_NewTrades;

    [Space] public Trade[] currentTradesList;

    public float _timeToResetTrades;
    private GardenItem gardenItem;

    private float timeToGenerateCredits;

    public int currCredits;

    public Interactable interactable;

    public Build_ClickerReceiver clickerReceiver;

    private void Start()
    {
        gardenItem = GetComponent<GardenItem>();
        // Unity's integer Random.Range(1, 1) returns 1, so the first trades are rolled about one
        // second after the build is placed.
        _timeToResetTrades = Random.Range(1, 1);
    }

    /// <summary>
    /// By default this builds 2 to 4 trades, rounded from a float draw. It also sets the next reset
    /// time and a price factor between 0.85 and 1.15.
    /// </summary>
    private void GetNewTrades()
    {
        _timeToResetTrades = Random.Range(timeToResetTrades.x, timeToResetTrades.y);
        resetPriceVariation = Random.Range(0.85f, 1.15f);
        var num1 = Mathf.RoundToInt(Random.Range(numberOfTrades.x, numberOfTrades.y));
        var tradeArray = new Trade[num1];
        for (var index1 = 0; index1 < num1; ++index1)
        {
            tradeArray[index1] = new Trade();
            var index3 = 0;
            // Up to 50 random tries look for an item the player holds at least one of and whose
            // canBeDoubledByChest is set. If all tries fail, index3 stays 0 and the trade uses the
            // first item in the list.
            for (var index4 = 0; index4 < 50; ++index4)
            {
                var index5 = Random.Range(0, InventoryManager.instance.itemsInInv.Length);
                if (InventoryManager.instance.itemsInInv[index5] > 0 && ItemList.instance.itemList[index5].canBeDoubledByChest)
                {
                    index3 = index5;
                    break;
                }
            }

            tradeArray[index1].itemSell = ItemList.instance.itemList[index3];
            // The quantity is 10 to 75 percent of the player's current count, rounded, and at
            // least 1. For example, holding 20 with a draw of 0.3 gives 6. If the fallback item
            // isn't held, the count is 0 and the minimum of 1 applies.
            var num2 = Mathf.RoundToInt(InventoryManager.instance.itemsInInv[index3] * Random.Range(0.1f, 0.75f));
            if (num2 < 1)
                num2 = 1;
            tradeArray[index1].itemSellQuantity = num2;
        }

        currentTradesList = tradeArray;
        // The open menu is refreshed only when it is showing this market.
        if (UI_MarketManager.instance.build_Market == this)
            UI_MarketManager.instance.UpdateMenu();
    }

    private void GetTrades()
    {
        GetNewTrades();
        sfx_NewTrades.Play();
        doSimpleTween.Tween();
    }

    /// <summary>
    /// Rebuilds the array without the entry at _index. An out-of-range index yields a copy with
    /// every entry kept.
    /// </summary>
    public void RemoveTradeFromList(int _index)
    {
        var list = new List<Trade>();
        for (var index = 0; index < currentTradesList.Length; ++index)
            if (index != _index)
                list.Add(currentTradesList[index]);
        currentTradesList = list.ToArray();
    }

    public void TakeOutItems()
    {
        // Collecting needs both credits and upgrade 37, and otherwise only the cancel sound plays.
        if (currCredits == 0 || !UpgradesData.instance.GetUpgrade_Bool(37))
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
        else
        {
            AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1f, 5f);
            PlayerGarden.instance.AddCredits(currCredits);
            doSimpleTween.Tween();
            currCredits = 0;
            clickerReceiver.canClick = false;
        }
    }

    /// <summary>
    /// This path skips the credit and upgrade checks and adds whatever currCredits holds.
    /// </summary>
    public void TakeOutItemsFromClicker()
    {
        AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1f, 5f);
        PlayerGarden.instance.AddCredits(currCredits);
        doSimpleTween.Tween();
        currCredits = 0;
        clickerReceiver.canClick = false;
    }

    private void Update()
    {
        if (!gardenItem.objectPlaced)
            return;
        _timeToResetTrades -= Time.deltaTime;
        if (_timeToResetTrades <= 0.0)
            GetTrades();
        // Trade resets run whatever the upgrade state, but credit generation needs the upgrade.
        if (!UpgradesData.instance.GetUpgrade_Bool(37))
            return;
        // timeToGenerateCredits starts at 0, so the first credits arrive on the first frame with
        // the upgrade.
        timeToGenerateCredits -= Time.deltaTime;
        if (!(timeToGenerateCredits <= 0.0))
            return;
        timeToGenerateCredits = 10f;
        // Each 10-second tick adds 100 credits per unit returned by GetUpgrade_Int(37). For
        // example, a value of 3 adds 300.
        currCredits += UpgradesData.instance.GetUpgrade_Int(37) * 100;
        clickerReceiver.canClick = true;
    }

    public void OpenCraftMenu()
    {
        if (!gardenItem.objectPlaced)
            return;
        doSimpleTween.Tween();
        AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
        UI_MarketManager.instance.ToggleMenu(true, this);
    }

    public void ResetTrades()
    {
        doSimpleTween.Tween();
        GetNewTrades();
    }

    /// <summary>
    /// Adds the credits to the player without resetting currCredits.
    /// </summary>
    public void ReturnItemsToPlayer()
    {
        if (!UpgradesData.instance.GetUpgrade_Bool(37))
            return;
        PlayerGarden.instance.AddCredits(currCredits);
    }

    public void SaveData()
    {
        // The key is removed when no credits remain, so LoadData returns early and leaves
        // currCredits unchanged.
        if (currCredits >= 1)
            gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Market_currCapacity",
                currCredits);
        else
            gardenItem.es3File.DeleteKey(
                gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Market_currCapacity");
    }

    public void LoadData()
    {
        if (!gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID +
                "build_Market_currCapacity"))
            return;
        currCredits =
            gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Market_currCapacity", 0);
        if (currCredits >= 1)
            clickerReceiver.canClick = true;
    }

    /// <summary>
    /// The panel and the Collect hint appear only with upgrade 37, and the hint only when at least
    /// 1 credit is stored.
    /// </summary>
    public void UpdateKeyTips()
    {
        if (UpgradesData.instance.GetUpgrade_Bool(37))
        {
            UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_Market(gardenItem, this);
            if (currCredits >= 1)
            {
                var translationIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
                interactable.interactHint2 = translationIfNull;
            }
            else
            {
                interactable.interactHint2 = "";
            }
        }
        else
        {
            interactable.interactHint2 = "";
        }
    }

    public void HideViewPanel()
    {
        if (UpgradesData.instance.GetUpgrade_Bool(37))
            UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityCredits();
    }

    [System.Serializable]
    public class Trade
    {
        public ItemInfo itemSell;
        public int itemSellQuantity;
    }
}

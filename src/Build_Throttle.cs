/*
 * Keeps a stock (currQuantity) of item 140 and spends it to speed up nearby crafting builds. One
 * countdown, timeToSearchWater, drives both states: while the stock is empty, Update pulls units
 * from a nearby Build_Supplier chest every 5 seconds. While stocked, Update offers acceleration
 * every 5 seconds to each Build_Craft within radius and spends one unit if any of them accepts.
 * Players change the stock through TryAddFuel, TryRemoveFuel or TryEnterWater. TryEnterWater
 * either moves a whole stack or opens the splitting menu, whose accept event calls back into one
 * of the two split handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_Throttle : MonoBehaviour
{
    /// <summary>
    /// Item that TryAddFuel removes and TryRemoveFuel adds, and whose name builds both interaction
    /// hints.
    /// </summary>
    public ItemInfo fuelInfo;
    /// <summary>
    /// Reach for finding Build_Craft targets; Start copies it into build_RangeConfig so the shown
    /// range matches the search.
    /// </summary>
    public float radius = 5f;
    public float radiusToPickWater = 4f;
    /// <summary>
    /// Stored units; Update treats zero or less as empty and stops using or animating.
    /// </summary>
    public int currQuantity = 0;
    public DoSimpleTween doSimpleTween;
    public Transform wobbleTrans;
    public AnimationCurve workingCurve;
    public GardenItem gardenItem;
    public Interactable interactable;
    public Build_RangeConfig build_RangeConfig;


    void Start()
    {
        build_RangeConfig.radius = radius;
        // The int overload returns 0 to 4, so the first search or use comes within 0 to 4 seconds
        // and is staggered between throttles.
        timeToSearchWater = Random.Range(0, 5);
    }

    /// <summary>
    /// Shared by both branches of Update, so after a refill the first use waits out whatever
    /// remains of the search countdown.
    /// </summary>
    float timeToSearchWater = 0;
    void Update()
    {
        if (currQuantity <= 0)
        {
            timeToSearchWater -= Time.deltaTime;
            if (timeToSearchWater <= 0)
            {
                timeToSearchWater = 5f;
                CheckForWater();
            }
            // Runs every empty frame, so the wobble stops as soon as the stock reaches zero.
            ResetWorkingAnim();

            return;
        }


        // Runs every stocked frame; DoWorkingAnim returns early while a tween is live, so only one
        // looping tween exists.
        DoWorkingAnim();
        timeToSearchWater -= Time.deltaTime;
        if (timeToSearchWater <= 0)
        {
            timeToSearchWater = 5f;
            bool canUseWater = false;
            Collider[] builds = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));
            foreach (Collider hit in builds)
            {
                Build_Craft build_Craft = hit.GetComponent<Build_Craft>();
                if (build_Craft != null)
                {
                    // Every craft in range is asked, but only one unit is spent per tick however
                    // many accept. If three crafts return true, currQuantity drops by 1.
                    if (build_Craft.AccelerateByThrottle())
                    {
                        canUseWater = true;
                    }
                }
            }
            // Nothing is spent when no craft accepted, so an idle throttle keeps its stock.
            if (canUseWater)
            {
                doSimpleTween.Tween();
                UseWater();
            }
        }
    }


    private void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }
    private void DoWorkingAnim()
    {
        if (LeanTween.isTweening(wobbleTrans.gameObject) == true)
        {

            return;
        }

        // Ping-pong squash loop lasting 0.65 s scaled by 0.85 to 1.15, so about 0.55 to 0.75 s per
        // leg, eased by workingCurve.
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(.95f, 1.05f, .95f), .65f * UnityEngine.Random.Range(.85f, 1.15f)).setLoopPingPong().setEase(workingCurve);
    }

    /// <summary>
    /// Searches a fixed 15-unit sphere, then keeps only suppliers whose own radiusToPicItems
    /// reaches this throttle. It takes from the first such chest holding more than one unit, always
    /// leaving one behind and taking at most 10. With 30 available: capped to 11, 10 removed. With
    /// 5: 4 removed. With 1: skipped. The stock grows by what RemoveItemFromChest reports, and the
    /// search ends after that first supplier.
    /// </summary>
    private void CheckForWater()
    {
        //COLLIDERS
        Collider[] items = Physics.OverlapSphere(transform.position, 15, LayerMask.GetMask("Build"));
        foreach (Collider hit in items)
        {
            Build_Supplier build_Supplier = hit.GetComponent<Build_Supplier>();
            //NOT NULL
            if (build_Supplier != null)
            {
                if (Vector3.Distance(transform.position, build_Supplier.transform.position) < build_Supplier.radiusToPicItems)
                {
                    int quantityAvailable = build_Supplier.chest.TryGetQuantityFromItem(140);
                    if (quantityAvailable > 1)
                    {
                        if (quantityAvailable > 11)
                        {
                            quantityAvailable = 11;
                        }
                        int value = build_Supplier.chest.RemoveItemFromChest(140, quantityAvailable - 1);
                        currQuantity += value;
                        build_Supplier.ItemSupplied();
                        return;
                    }
                }
            }
        }
        return;
    }
    /// <summary>
    /// Callers only reach this with a positive stock: Update returns early when it is empty.
    /// </summary>
    public void UseWater()
    {
        currQuantity--;
    }

    /// <summary>
    /// Only works on a placed object. It reads the inventory count of item 140, caps it at 10, adds
    /// that to the stock and removes that many of fuelInfo. With 25 held, 10 move in and 15 remain.
    /// With none held it returns without sound or tween.
    /// </summary>
    public void TryAddFuel()
    {
        if (gardenItem.objectPlaced == false)
        {
            return;
        }


        int itemInInv = InventoryManager.instance.itemsInInv[140];
        if (itemInInv == 0)
        {
            return;
        }

        if (itemInInv > 10)
        {
            itemInInv = 10;
        }
        currQuantity += itemInInv;
        InventoryManager.instance.RemoveItemFromInv(fuelInfo, itemInInv);

        AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
        doSimpleTween.Tween();

        UpdateKeyTips();
    }

    /// <summary>
    /// Returns up to 10 units per call. With 14 stored, the first call gives 10 and leaves 4, and a
    /// second call gives the last 4.
    /// </summary>
    public void TryRemoveFuel()
    {
        if (gardenItem.objectPlaced == false)
        {
            return;
        }

        if (currQuantity == 0)
        {
            return;
        }

        int itemInInv = currQuantity;

        if (itemInInv > 10)
        {
            itemInInv = 10;
        }
        InventoryManager.instance.AddItemToInv(fuelInfo, itemInInv);
        currQuantity -= itemInInv;

        AudioManager2.instance.PlaySound("Build_Hit");
        doSimpleTween.Tween();

        UpdateKeyTips();
    }


    /// <summary>
    /// Handles three cases. With no slot or no item selected, it plays the cancel sound. With item
    /// 140 selected, it deposits. With any other item, it withdraws the stock. Either transfer
    /// moves everything at once when Quick Stack is held or exactly one unit is involved; otherwise
    /// it opens the splitting menu.
    /// </summary>
    public void TryEnterWater()
    {
        if (gardenItem.objectPlaced == false)
        {
            return;
        }


        if (InventoryManager.instance.selectedHotbarSlot == null)
        {

            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
            return;
        }
        ItemInfo selectedItemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;

        if (selectedItemInfo != null)
        {
            //Enter water in inserter
            if (selectedItemInfo.itemID == 140)
            {
                ItemInfo waterInfo = ItemList.instance.itemList[140];
                if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") == true || InventoryManager.instance.itemsInInv[selectedItemInfo.itemID] == 1)
                {
                    // Both branches end with the stock raised by the whole held count; assigning
                    // when empty gives the same result as adding.
                    if (currQuantity == 0)
                    {
                        currQuantity = InventoryManager.instance.itemsInInv[selectedItemInfo.itemID];
                        InventoryManager.instance.RemoveItemFromInv(waterInfo, currQuantity);
                    }
                    else
                    {
                        int itemToEnter = InventoryManager.instance.itemsInInv[selectedItemInfo.itemID];
                        currQuantity += itemToEnter;
                        InventoryManager.instance.RemoveItemFromInv(waterInfo, itemToEnter);
                    }

                    AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
                    doSimpleTween.Tween();

                    UpdateKeyTips();
                }
                else
                {
                    UI_SplittingMenu.instance.ToggleMenu(true);
                    // Slider maximum is the full held count of item 140.
                    UI_SplittingMenu.instance.SetupSlider(waterInfo.itemIcon, InventoryManager.instance.itemsInInv[waterInfo.itemID]);
                    // On accept, the menu calls AddQuantityFromSplit_WaterCapsule, which reads the
                    // chosen amount back from the menu.
                    UI_SplittingMenu.instance.onAcceptEvent.AddListener(AddQuantityFromSplit_WaterCapsule);

                    AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                    UI_Tooltip_Item.instance.ToggleState(false);
                }
            }
            else
            {


                //Add Water to inventory
                if (currQuantity >= 1)
                {

                    ItemInfo waterInfo = ItemList.instance.itemList[140];
                    if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") == true || currQuantity == 1)
                    {

                        // The whole stock goes to the inventory and the item is equipped, so the
                        // next use can deposit it again.
                        InventoryManager.instance.AddItemToInv(waterInfo, currQuantity);
                        InventoryManager.instance.EquipItemFromScript(waterInfo);
                        currQuantity = 0;

                        AudioManager2.instance.PlaySound("Build_Hit");
                        doSimpleTween.Tween();

                        UpdateKeyTips();
                    }
                    else
                    {
                        UI_SplittingMenu.instance.ToggleMenu(true);
                        // Slider maximum is the current stock, so a withdrawal cannot ask for more
                        // than is stored when the menu opens.
                        UI_SplittingMenu.instance.SetupSlider(waterInfo.itemIcon, currQuantity);
                        UI_SplittingMenu.instance.onAcceptEvent.AddListener(RemoveQuantityFromSplit_WaterCapsule);

                        AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                        UI_Tooltip_Item.instance.ToggleState(false);
                    }
                }
                else
                {
                    AudioManager2.instance.PlaySound("Cancel");
                    doSimpleTween.Tween();
                }
            }

        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
        }
    }
    /// <summary>
    /// Accept callback for depositing: moves the slider amount from the inventory into the stock.
    /// </summary>
    void AddQuantityFromSplit_WaterCapsule()
    {

        ItemInfo itemInfo = ItemList.instance.itemList[140];
        if (currQuantity == 0)
        {
            currQuantity = UI_SplittingMenu.instance.GetStackQuantity();
            InventoryManager.instance.RemoveItemFromInv(itemInfo, currQuantity);
        }
        else
        {
            int itemToEnter = UI_SplittingMenu.instance.GetStackQuantity();
            currQuantity += itemToEnter;
            InventoryManager.instance.RemoveItemFromInv(itemInfo, itemToEnter);
        }

        AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
        doSimpleTween.Tween();

        UpdateKeyTips();

    }


    /// <summary>
    /// Accept callback for withdrawing. It adds the slider amount to the inventory and equips it,
    /// then subtracts the same amount from the stock.
    /// </summary>
    void RemoveQuantityFromSplit_WaterCapsule()
    {


        ItemInfo itemInfoSelected = ItemList.instance.itemList[140];
        InventoryManager.instance.AddItemToInv(itemInfoSelected, UI_SplittingMenu.instance.GetStackQuantity());
        InventoryManager.instance.EquipItemFromScript(itemInfoSelected);
        currQuantity -= UI_SplittingMenu.instance.GetStackQuantity();
        AudioManager2.instance.PlaySound("Build_Hit");
        doSimpleTween.Tween();
        // Clamp keeps the stock from going negative if it shrank while the menu was open.
        if (currQuantity < 0)
        {
            currQuantity = 0;
        }



        UpdateKeyTips();
    }

    /// <summary>
    /// The key is IG_NAME + IG_BUILD_ID + suffix, so each placed build has its own entry. An empty
    /// stock deletes the key, and LoadData then falls back to 0.
    /// </summary>
    public void SaveData()
    {
        if (currQuantity >= 1)
        {
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_currQuantity", currQuantity);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_currQuantity");
        }
    }
    public void LoadData()
    {
        // Missing key yields 0, matching the delete in SaveData.
        currQuantity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_currQuantity", 0);
    }

    /// <summary>
    /// Opens this build's panel and sets two hints, "Add &lt;item&gt;" and "Remove &lt;item&gt;".
    /// Each uses the localized term, or the English text when no translation exists.
    /// </summary>
    public void UpdateKeyTips()
    {
        //Update UI
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_Throttle(gardenItem, this);

        string translation = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Add", "Add");
        string unlocalizedName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelInfo.itemName, fuelInfo.itemName);
        interactable.interactHint = translation + " " + unlocalizedName;

        translation = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Remove", "Remove");
        unlocalizedName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelInfo.itemName, fuelInfo.itemName);
        interactable.interactHint2 = translation + " " + unlocalizedName;
    }


    public void HideViewPanel()
    {
        //Close canvas
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
    }

    /// <summary>
    /// Adds the stored count of item 140 to the inventory; an empty stock adds nothing.
    /// </summary>
    public void DropItemsFromBreak()
    {
        if (currQuantity >= 1)
        {
            ItemInfo itemInfoSelected = ItemList.instance.itemList[140];
            InventoryManager.instance.AddItemToInv(itemInfoSelected, currQuantity);
        }
    }
}

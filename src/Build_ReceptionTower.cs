/*
 * Runs a tower that spends a stock of item 140, held in currQuantity, to pull items out of the
 * garden's vacuum network while the player stands near its spawn point. Once placed, an empty
 * tower polls nearby suppliers every 5 seconds to refill. A stocked tower tries an extraction
 * every 0.1 seconds and, every 3 seconds, shows the icon of the first item waiting in an
 * electrified vacuum tower's chest. The player can also add or remove stock directly, or through
 * the splitting menu, whose accept callbacks finish the transfer. SaveData and LoadData persist
 * currQuantity under a key built from the garden item's name and build ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyPooler;

public class Build_ReceptionTower : MonoBehaviour
{
    public float radiusToPickWater = 4f;
    /// <summary>
    /// Units of item 140 held. Extraction and the icon display only run while this is at least 1.
    /// </summary>
    public int currQuantity;
    public ItemInfo fuelInfo;
    public GardenItem gardenItem;
    public Interactable interactable;
    public DoSimpleTween doSimpleTween;
    public Transform spawnPoint;
    public Transform rotatingPart1Trans;
    public Transform rotatingPart2Trans;
    public SpriteRenderer sp;
    public GameObject itemShowGO;

    /// <summary>
    /// Set after the empty-extraction effect plays and cleared on the next successful extraction,
    /// so the effect plays once per empty spell rather than every 0.1 seconds.
    /// </summary>
    public bool oneTimeEmpty;

    /// <summary>
    /// The three timers start at 0, so each check runs on the first Update after placement and then
    /// on its own interval.
    /// </summary>
    float timeToChangeSprite;
    float timeToSearchWater;
    float timeToExtractItems;


    void Update()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        //No fuel? Search for water!
        if (currQuantity <= 0)
        {
            timeToSearchWater -= Time.deltaTime;
            if (timeToSearchWater <= 0)
            {
                timeToSearchWater = 5;
                CheckForWater();
            }
            // Returning here skips extraction and the icon display while the tower is empty.
            return;
        }



        timeToExtractItems -= Time.deltaTime;
        if (timeToExtractItems < 0)
        {
            timeToExtractItems = 0.1f;
            // 40 is a squared distance, so extraction needs the player within about 6.3 units of
            // the spawn point.
            if ((spawnPoint.position - PlayerGarden.instance.transform.position).sqrMagnitude < 40)
            {
                TakeOutItems();
            }
        }



        timeToChangeSprite -= Time.deltaTime;

        if (timeToChangeSprite < 0)
        {
            timeToChangeSprite = 3;
            Sprite spToShow = null;
            int iv_index = -1;

            //Search for accessible vacuums tower
            if (gardenItem.IPG.vacuumsManager.build_Vacuums.Count >= 1)
            {
                // Picks the first vacuum tower in list order that is electrified and has at least
                // one item.
                for (int i = 0; i < gardenItem.IPG.vacuumsManager.build_Vacuums.Count; i++)
                {
                    if (gardenItem.IPG.vacuumsManager.build_Vacuums[i].isElectrified)
                    {
                        if (gardenItem.IPG.vacuumsManager.build_Vacuums[i].build_Chest.itemsInChest.Count >= 1)
                        {
                            iv_index = i;
                            break;
                        }
                    }
                }
            }

            if (iv_index != -1)
            {
                //Get first item sp in vacuum tower chest
                foreach (var item in gardenItem.IPG.vacuumsManager.build_Vacuums[iv_index].build_Chest.itemsInChest)
                {
                    // itemsInChest has no index here, so the loop takes the icon of the first
                    // enumerated item and breaks.
                    spToShow = ItemList.instance.itemList[item.Key].itemIcon;
                    break;
                }
            }

            //Show item
            if (spToShow != null)
            {
                itemShowGO.SetActive(true);
                sp.sprite = spToShow;
            }
            else
            {
                // With no qualifying tower the display is hidden rather than left showing an old
                // icon.
                itemShowGO.SetActive(false);
            }


        }
    }

    /// <summary>
    /// Refills from the first supplier on the Build layer within 15 units that is also inside its
    /// own pick radius and holds more than one unit of item 140. It asks for the quantity capped at
    /// 51, minus one, so the supplier keeps one unit. Example: 100 held asks for 50, and 3 held
    /// asks for 2. currQuantity grows by what RemoveItemFromChest returns, not by the amount asked.
    /// </summary>
    void CheckForWater()
    {
        Collider[] b = Physics.OverlapSphere(transform.position, 15, LayerMask.GetMask("Build"));

        foreach (Collider build_Colider in b)
        {
            if (build_Colider.TryGetComponent(out Build_Supplier build_Supplier))
            {
                if (build_Supplier != null)
                {
                    //Check if supplier is close enough to this tower
                    if (Vector3.Distance(transform.position, build_Supplier.transform.position) < build_Supplier.radiusToPicItems)
                    {
                        //Add items to input
                        int itemQuantity = build_Supplier.chest.TryGetQuantityFromItem(140);

                        if (itemQuantity > 1)
                        {
                            if (itemQuantity > 51)
                            {
                                itemQuantity = 51;
                            }

                            int waterCapsulesToGive = build_Supplier.chest.RemoveItemFromChest(140, itemQuantity - 1);
                            currQuantity += waterCapsulesToGive;
                            build_Supplier.ItemSupplied();
                            return;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Each extracted item has a 20% chance to use one unit, so one unit lasts five items on
    /// average.
    /// </summary>
    public void UseWater()
    {
        if (Random.value < 0.2f)
        {
            currQuantity--;
        }
    }


    public void TakeOutItems()
    {
        if (currQuantity >= 1)
        {
            //Try to take out items
            var item = gardenItem.IPG.vacuumsManager.TakeOutItem(spawnPoint.position);
            // A null result means the vacuum network had nothing to give at this spot.
            if (item != null)
            {
                AudioManager2.instance.PlaySound_Local("Build_ReceptionTower_Click", spawnPoint.position, 1f, 5f);
                doSimpleTween.Tween();
                oneTimeEmpty = false;

                // Any running rotation is cancelled before each part turns another 30 degrees from
                // its current angle, so the tweens do not stack.
                LeanTween.cancel(rotatingPart1Trans.gameObject);
                LeanTween.rotate(rotatingPart1Trans.gameObject, rotatingPart1Trans.eulerAngles + new Vector3(0, 30, 0), 0.25f).setEase(LeanTweenType.easeOutExpo);

                LeanTween.cancel(rotatingPart2Trans.gameObject);
                LeanTween.rotate(rotatingPart2Trans.gameObject, rotatingPart2Trans.eulerAngles + new Vector3(0, 30, 0), 0.4f).setEase(LeanTweenType.easeOutExpo);

                UseWater();
            }
            else
            {
                if (!oneTimeEmpty)
                {
                    oneTimeEmpty = true;
                    MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", spawnPoint.position, Quaternion.identity);

                    // On empty, the parts tween to a fixed 45-degree yaw instead of turning
                    // relative to their current angle.
                    LeanTween.cancel(rotatingPart1Trans.gameObject);
                    LeanTween.rotate(rotatingPart1Trans.gameObject, new Vector3(0, 45, 0), 0.5f).setEase(LeanTweenType.easeOutExpo);

                    LeanTween.cancel(rotatingPart2Trans.gameObject);
                    LeanTween.rotate(rotatingPart2Trans.gameObject, new Vector3(0, 45, 0), 0.25f).setEase(LeanTweenType.easeOutExpo);
                }
            }


        }

    }

    /// <summary>
    /// Moves up to 10 units of item 140 from the player's inventory into the tower per call.
    /// Example: 25 held moves 10, 4 held moves 4, and 0 held does nothing.
    /// </summary>
    public void TryAddFuel()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        int itemCount = InventoryManager.instance.itemsInInv[140];

        //Player isn't holding the item
        if (itemCount == 0)
        {
            return;
        }

        if (itemCount > 10)
        {
            itemCount = 10;
        }

        currQuantity += itemCount;
        InventoryManager.instance.RemoveItemFromInv(fuelInfo, itemCount);
        AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
        doSimpleTween.Tween();
        UpdateKeyTips();
    }

    /// <summary>
    /// Returns up to 10 units to the player per call. Example: 23 stored leaves 13, and 7 stored
    /// leaves 0.
    /// </summary>
    public void TryRemoveFuel()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        //There's no fuel in here
        if (currQuantity == 0)
        {
            return;
        }

        int itemCount = currQuantity;

        if (itemCount > 10)
        {
            itemCount = 10;
        }

        InventoryManager.instance.AddItemToInv(fuelInfo, itemCount);
        currQuantity -= itemCount;

        AudioManager2.instance.PlaySound("Build_Hit");
        doSimpleTween.Tween();
        UpdateKeyTips();
    }

    /// <summary>
    /// Works on the selected hotbar slot: holding item 140 deposits, and holding anything else
    /// withdraws. A full transfer happens when Quick Stack is pressed or the count is exactly one.
    /// Otherwise the splitting menu opens, and the matching callback applies the chosen amount
    /// later. An empty slot, a null item or a withdrawal from an empty tower only plays the cancel
    /// feedback.
    /// </summary>
    public void TryEnterWater()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        //If equip slot is empty, cancel
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
            return;
        }

        //If equip slot is holding a water capsule, take it
        ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (itemInfo != null)
        {
            if (itemInfo.itemID == 140)
            {
                ItemInfo itemInfo2 = ItemList.instance.itemList[140];

                //Add all if player is holding shift
                if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[itemInfo.itemID] == 1)
                {
                    // Both branches raise currQuantity by the whole held count; the zero case
                    // assigns it directly, which gives the same result.
                    if (currQuantity == 0)
                    {
                        currQuantity = InventoryManager.instance.itemsInInv[itemInfo.itemID];

                        InventoryManager.instance.RemoveItemFromInv(itemInfo2, currQuantity);
                    }
                    else
                    {
                        int giveBack = InventoryManager.instance.itemsInInv[itemInfo.itemID];

                        currQuantity += giveBack;

                        InventoryManager.instance.RemoveItemFromInv(itemInfo2, giveBack);
                    }

                    AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
                    doSimpleTween.Tween();

                    UpdateKeyTips();
                }
                else
                {
                    // The slider is limited to what the player holds, and
                    // AddQuantityFromSplit_WaterCapsule applies the chosen amount on accept.
                    UI_SplittingMenu.instance.ToggleMenu(true);
                    UI_SplittingMenu.instance.SetupSlider(itemInfo2.itemIcon, InventoryManager.instance.itemsInInv[itemInfo2.itemID]);
                    UI_SplittingMenu.instance.onAcceptEvent.AddListener(AddQuantityFromSplit_WaterCapsule);
                    AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                    UI_Tooltip_Item.instance.ToggleState(false);
                }
            }
            //Remove if it has water
            else
            {
                if (currQuantity >= 1)
                {
                    ItemInfo itemInfo2 = ItemList.instance.itemList[140];

                    if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || currQuantity == 1)
                    {
                        // Gives every stored unit back, equips item 140 and zeroes the stock.
                        InventoryManager.instance.AddItemToInv(itemInfo2, currQuantity);

                        InventoryManager.instance.EquipItemFromScript(itemInfo2);

                        currQuantity = 0;

                        AudioManager2.instance.PlaySound("Build_Hit");
                        doSimpleTween.Tween();

                        UpdateKeyTips();
                    }
                    else
                    {
                        UI_SplittingMenu.instance.ToggleMenu(true);
                        // The slider is limited to the tower's stock, and
                        // RemoveQuantityFromSplit_WaterCapsule applies the chosen amount on
                        // accept.
                        UI_SplittingMenu.instance.SetupSlider(itemInfo2.itemIcon, currQuantity);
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
    /// Accept callback of the deposit split. It moves the slider amount from the inventory into the
    /// tower; the zero case assigns and the other case adds, with the same result.
    /// </summary>
    private void AddQuantityFromSplit_WaterCapsule()
    {
        ItemInfo itemInfo2 = ItemList.instance.itemList[140];

        //Remove from player inventory
        if (currQuantity == 0)
        {
            currQuantity = UI_SplittingMenu.instance.GetStackQuantity();

            InventoryManager.instance.RemoveItemFromInv(itemInfo2, currQuantity);
        }
        else
        {
            int takeQuantity = UI_SplittingMenu.instance.GetStackQuantity();
            currQuantity += takeQuantity;

            InventoryManager.instance.RemoveItemFromInv(itemInfo2, takeQuantity);
        }

        AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
        doSimpleTween.Tween();

        UpdateKeyTips();
    }
    /// <summary>
    /// Accept callback of the withdraw split. It gives the slider amount to the player, equips item
    /// 140 and lowers currQuantity, clamped at 0.
    /// </summary>
    private void RemoveQuantityFromSplit_WaterCapsule()
    {
        ItemInfo itemInfo2 = ItemList.instance.itemList[140];

        //Give to player inventory
        InventoryManager.instance.AddItemToInv(itemInfo2, UI_SplittingMenu.instance.GetStackQuantity());

        InventoryManager.instance.EquipItemFromScript(itemInfo2);

        currQuantity -= UI_SplittingMenu.instance.GetStackQuantity();

        AudioManager2.instance.PlaySound("Build_Hit");
        doSimpleTween.Tween();

        if (currQuantity < 0)
        {
            currQuantity = 0;
        }

        UpdateKeyTips();
    }

    /// <summary>
    /// An empty tower deletes its key rather than saving 0; LoadData's default of 0 then restores
    /// the same empty state.
    /// </summary>
    public void SaveData()
    {
        if (currQuantity >= 1)
        {
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Receptor_currQuantity", currQuantity);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Receptor_currQuantity");
        }
    }
    public void LoadData()
    {
        currQuantity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Receptor_currQuantity", 0);
    }

    /// <summary>
    /// Shows the receptor panel and sets both interaction hints to a localized "Add" or "Remove"
    /// followed by the localized item name. The raw text is used when a term is missing.
    /// </summary>
    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_Receptor(gardenItem, this );

        string text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Add", "Add");
        string text2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelInfo.itemName, fuelInfo.itemName);
        interactable.interactHint = text + " " + text2;

        text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Remove", "Remove");
        text2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelInfo.itemName, fuelInfo.itemName);
        interactable.interactHint2 = text + " " + text2;
    }
    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
    }
    /// <summary>
    /// Hands the whole stock of item 140 to the player, and does nothing when the tower is empty.
    /// </summary>
    public void DropItemsFromBreak()
    {
        if (currQuantity >= 1)
        {
            ItemInfo itemInfo2 = ItemList.instance.itemList[140];
            InventoryManager.instance.AddItemToInv(itemInfo2, currQuantity, true);
        }
    }
}

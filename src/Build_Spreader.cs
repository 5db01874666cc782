/*
 * Runs a placed spreader that spends its stored quantity planting on nearby ground. Update shares
 * one timer between two modes: when empty, it pulls item 140 from Build_Supplier chests in range;
 * when stocked, it raycasts down from random points and consumes one unit for each Block that
 * GeneratePlant accepts. Players move stock in and out through TryAddFuel and TryRemoveFuel in
 * steps of at most 10, or through TryEnterWater, which either moves everything at once or opens
 * the splitting menu. The menu's accept event then calls AddQuantityFromSplit_WaterCapsule or
 * RemoveQuantityFromSplit_WaterCapsule. currQuantity is the only persisted state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_Spreader : MonoBehaviour
{
    /// <summary>
    /// Countdown shared by supplier pulls and planting attempts; it resets to the full timeToPlant
    /// after each firing.
    /// </summary>
    private float _timeToPlant;

    public float timeToPlant = 5f;
    public float radius = 5f;
    /// <summary>
    /// Stored units; one is consumed for each successful plant.
    /// </summary>
    public int currQuantity;
    public ItemInfo fuelInfo;
    public LayerMask solidMask;

    public DoSimpleTween doSimpleTween;
    public Transform wobbleTrans;
    public AnimationCurve workingCurve;

    public GardenItem gardenItem;
    public Interactable interactable;
    public Build_RangeConfig build_RangeConfig;

    // Start is called before the first frame update
    void Start()
    {
        build_RangeConfig.radius = radius;
        // The first countdown is a random fraction of the period; with timeToPlant 5, the first
        // firing happens between 0.5 and 5 seconds after start.
        _timeToPlant = timeToPlant * Random.Range(0.1f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        // The empty mode only tries to refill from suppliers and keeps the model still, so
        // planting waits until stock exists.
        if (currQuantity == 0)
        {
            _timeToPlant -= Time.deltaTime;
            if (_timeToPlant <= 0)
            {
                _timeToPlant = timeToPlant;
                CheckForWater();
            }
            ResetWorkingAnim();
            return;
        }

        DoWorkingAnim();

        _timeToPlant -= Time.deltaTime;
        if (_timeToPlant <= 0)
        {
            _timeToPlant = timeToPlant;

            bool foundBlock = false;
            // Up to five random points are tried per firing; if none yields a plant, the stock is
            // unchanged and the next try comes one full period later.
            for (int i = 0; i < 5; i++)
            {
                // The offset lies inside a sphere of the configured radius, and the ray is cast
                // downward up to twice that radius against the Solid layer.
                Vector3 randomPos = Random.insideUnitSphere * radius;
                Physics.Raycast(transform.position + randomPos, Vector3.down, out RaycastHit hit, radius * 2f, LayerMask.GetMask("Solid"));
                if (hit.collider != null)
                {
                    Block _block = hit.collider.GetComponent<Block>();
                    // Because of short-circuiting, GeneratePlant runs only on blocks that have at
                    // least one prop and at least one plant prop, and its true result is what
                    // counts as success.
                    if (_block != null && _block.propToSpawn.Length >= 1 && _block.propToSpawn_Plants.Length >= 1 && _block.GeneratePlant())
                    {
                        foundBlock = true;
                        break;
                    }

                }
            }

            if (foundBlock)
            {
                currQuantity--;


                AudioManager2.instance.PlaySound_Local("Build_Planter_ApplySeed", transform.position, 1, radius);
                doSimpleTween.Tween();
            }
        }
    }
    void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }

    void DoWorkingAnim()
    {
        if (LeanTween.isTweening(wobbleTrans.gameObject))
        {
            return;
        }
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 0.65f * Random.Range(0.85f, 1.15f)).
            setLoopPingPong().setEase(workingCurve);
    }

    public void TryAddFuel()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        // The inventory count of item 140 is capped at 10 per call; for example, 23 held moves 10,
        // leaving 13 in the inventory.
        int invQuantity = InventoryManager.instance.itemsInInv[140];
        if (invQuantity == 0)
        {
            return;
        }
        if(invQuantity > 10)
        {
            invQuantity = 10;
        }

        currQuantity += invQuantity;
        InventoryManager.instance.RemoveItemFromInv(fuelInfo, invQuantity, true);
        AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
        doSimpleTween.Tween();
        UpdateKeyTips();
    }

    public void TryRemoveFuel()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        // With nothing stored, the call does nothing and gives no feedback.
        if (currQuantity == 0)
        {
            return;
        }

        // Returns at most 10 per call; for example, 14 stored gives back 10 and keeps 4.
        int quantity = currQuantity;
        if (quantity > 10)
        {
            quantity = 10;
        }

        InventoryManager.instance.AddItemToInv(fuelInfo, quantity, true);
        currQuantity -= quantity;
        AudioManager2.instance.PlaySound("Build_Hit");
        doSimpleTween.Tween();
        UpdateKeyTips();
    }

    public void TryEnterWater()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }
        // Each path that cancels plays the cancel sound and tween so the interaction still gives
        // feedback.
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
            return;
        }

        ItemInfo storageInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (storageInfo != null)
        {
            // Holding item 140 means deposit; holding anything else means withdraw.
            if (storageInfo.itemID == 140)
            {
                ItemInfo itemInfoToRemove = ItemList.instance.itemList[140];

                // Quick Stack, or holding exactly one unit, deposits the whole inventory count at
                // once; both inner branches end with currQuantity equal to the old stock plus that
                // count.
                if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[storageInfo.itemID] == 1)
                {
                    if (currQuantity == 0)
                    {
                        currQuantity = InventoryManager.instance.itemsInInv[storageInfo.itemID];
                        InventoryManager.instance.RemoveItemFromInv(itemInfoToRemove, currQuantity, true);
                    }
                    else
                    {
                        int extraQuantity = InventoryManager.instance.itemsInInv[storageInfo.itemID];
                        currQuantity += extraQuantity;
                        InventoryManager.instance.RemoveItemFromInv(itemInfoToRemove, extraQuantity, true);
                    }
                    AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
                    doSimpleTween.Tween();
                    UpdateKeyTips();
                }
                else
                {
                    // Otherwise the splitting menu opens with a slider up to the inventory count,
                    // and the chosen amount is deposited when the menu is accepted.
                    UI_SplittingMenu.instance.ToggleMenu(true, true);

                    UI_SplittingMenu.instance.SetupSlider(itemInfoToRemove.itemIcon, InventoryManager.instance.itemsInInv[itemInfoToRemove.itemID]);
                    UI_SplittingMenu.instance.onAcceptEvent.AddListener(AddQuantityFromSplit_WaterCapsule);
                    AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                    UI_Tooltip_Item.instance.ToggleState(false);
                }
            }
            else
            {
                if (currQuantity >= 1)
                {
                    ItemInfo itemInfoToAdd = ItemList.instance.itemList[140];
                    // A single stored unit, or Quick Stack, returns all stock and equips the item;
                    // larger stacks go through the splitting menu instead.
                    if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || currQuantity == 1)
                    {
                        InventoryManager.instance.AddItemToInv(itemInfoToAdd, currQuantity, true);
                        InventoryManager.instance.EquipItemFromScript(itemInfoToAdd);
                        currQuantity = 0;
                        AudioManager2.instance.PlaySound("Build_Hit");
                        doSimpleTween.Tween();
                        UpdateKeyTips();
                    }
                    else
                    {
                        UI_SplittingMenu.instance.ToggleMenu(true, true);

                        UI_SplittingMenu.instance.SetupSlider(itemInfoToAdd.itemIcon, currQuantity);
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
    /// Searches the Build layer within a fixed 15 units, but takes from a supplier only when the
    /// spreader is also inside that supplier's own radiusToPicItems.
    /// </summary>
    void CheckForWater()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 15, LayerMask.GetMask("Build"));

        foreach (Collider c in hitColliders)
        {
            Build_Supplier supplier = c.GetComponent<Build_Supplier>();

            if (supplier != null)
            {
                if (Vector3.Distance(transform.position, supplier.transform.position) < supplier.radiusToPicItems)
                {
                    int suppliersQuantity = supplier.chest.TryGetQuantityFromItem(140);
                    // At least one unit is always left in the supplier: 30 held takes 10, 5 held
                    // takes 4, and a single unit is skipped.
                    if (suppliersQuantity > 1)
                    {
                        if (suppliersQuantity > 11)
                        {
                            suppliersQuantity = 11;
                        }
                        int result = supplier.chest.RemoveItemFromChest(140, suppliersQuantity - 1);
                        // Adds the amount the chest reports as removed rather than the requested
                        // amount, then stops at the first supplier that gave something.
                        currQuantity += result;
                        supplier.ItemSupplied();
                        return;
                    }
                }
            }
        }
        return;
    }

    void AddQuantityFromSplit_WaterCapsule()
    {
        ItemInfo itemInfoToRemove = ItemList.instance.itemList[140];
        if (currQuantity == 0)
        {
            // Both branches add the amount chosen in the splitting menu to stock and remove that
            // amount from the inventory.
            currQuantity = UI_SplittingMenu.instance.GetStackQuantity();
            InventoryManager.instance.RemoveItemFromInv(itemInfoToRemove, currQuantity, true);
        }
        else
        {
            int extraQuantity = UI_SplittingMenu.instance.GetStackQuantity();
            currQuantity += extraQuantity;
            InventoryManager.instance.RemoveItemFromInv(itemInfoToRemove, extraQuantity, true);
        }
        AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
        doSimpleTween.Tween();
        UpdateKeyTips();
    }

    void RemoveQuantityFromSplit_WaterCapsule()
    {
        ItemInfo itemInfoToAdd = ItemList.instance.itemList[140];
        // GetStackQuantity is read twice, for the inventory add and the stock subtraction, so both
        // steps use the menu's current value.
        InventoryManager.instance.AddItemToInv(itemInfoToAdd, UI_SplittingMenu.instance.GetStackQuantity(), true);
        InventoryManager.instance.EquipItemFromScript(itemInfoToAdd);
        currQuantity -= UI_SplittingMenu.instance.GetStackQuantity();
        AudioManager2.instance.PlaySound("Build_Hit");
        doSimpleTween.Tween();
        UpdateKeyTips();
    }

    public void SaveData()
    {
        // The key is prefixed per build instance so each spreader persists its own stock.
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_currQuantity", currQuantity);
    }

    public void LoadData()
    {
        currQuantity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_currQuantity");
    }

    /// <summary>
    /// Sets two hints, add and remove, each followed by the fuel item's localized name, falling
    /// back to the raw itemName when no translation exists.
    /// </summary>
    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_Spreader(gardenItem, this);
        string tip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Add", "Add");
        string tip2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelInfo.itemName, fuelInfo.itemName);
        interactable.interactHint = tip + " " + tip2;

        tip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Remove", "Remove");
        tip2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelInfo.itemName, fuelInfo.itemName);
        interactable.interactHint2 = tip + " " + tip2;
    }
    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
    }

    /// <summary>
    /// On break, any remaining stock goes straight into the player's inventory as item 140 rather
    /// than being dropped in the world.
    /// </summary>
    public void DropItemsFromBreak()
    {
        if (currQuantity >= 1)
        {
            ItemInfo itemInfoToRemove = ItemList.instance.itemList[140];
            InventoryManager.instance.AddItemToInv(itemInfoToRemove, currQuantity, true);
        }
    }
}

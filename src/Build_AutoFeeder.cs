/*
 * Holds one stack of a food or potion item taken from the player's inventory and, once placed,
 * spends it one unit at a time on the player through the StatusManager and PlayerGarden singletons
 * whenever any collider on playerMask is within radius. TryEnterFood compares the hotbar item with
 * the stored item to choose add, remove, swap or add-more; each acts at once or opens the
 * splitting menu and finishes in an accept callback. Update's timer also refills the stack from
 * nearby supplier chests. itemToFeedInfo and currQuantity are the shared state that SaveData and
 * LoadData persist and that UpdateKeyTips reads to set the interact hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using UnityEngine.Rendering.Universal;
using FishNet.Object;
using FishNet.Connection;
using FishNet.Component.Owning;
using FishNet;
using UnityEngine.Events;

public class Build_AutoFeeder : MonoBehaviour
{
    [Tooltip("Seconds between feeding attempts")]
    public float timeToFeed = 2f;
    /// <summary>
    /// Countdown to the next feeding tick. Start sets it to timeToFeed jittered by ±20% (2 gives
    /// 1.6 to 2.4) so feeders placed together don't tick in step; later resets use timeToFeed
    /// exactly.
    /// </summary>
    private float _timeToFeed = 0f;
    [Space]
    [Space]

    [Tooltip("Set mask for what can be detected")]
    public LayerMask playerMask;
    /// <summary>
    /// Copied into build_RangeConfig only in Start, so changing it afterwards moves detection but
    /// not the range display.
    /// </summary>
    public float radius = 5f;
    public ItemInfo itemToFeedInfo;
    /// <summary>
    /// Units held for itemToFeedInfo; the remove and swap paths reset it to 0 when the stored item
    /// is cleared.
    /// </summary>
    public int currQuantity;
    public DoSimpleTween doSimpleTween;
    public GardenItem gardenItem;

    [Space(10)]
    public Interactable interactable;

    [Header("SFX")]
    public AudioSource sfx_GiveFood;

    public rotateCube rotateCube;
    public Build_RangeConfig build_RangeConfig;

    private void Start()
    {
        build_RangeConfig.radius = radius;
        _timeToFeed = timeToFeed * UnityEngine.Random.Range(0.8f, 1.2f);
    }

    public void TryEnterFood()
    {
        // Interaction is ignored until the build is placed, matching the guard in Update.
        if (gardenItem.objectPlaced == false) { return; }

        // With no hotbar slot selected there is nothing to compare, so only the cancel feedback
        // plays.
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
            return;
        }

        // May be null for an empty slot; the branches below treat null as holding nothing.
        ItemInfo itemInHand = InventoryManager.instance.selectedHotbarSlot.itemInfo;

        //Nothing in front. Give something. Something is food
        if(itemInHand != null && itemInHand.isFood == true && itemToFeedInfo == null)
        {
            TryEnterItem_AddItem(itemInHand);
        }

        //Something in front. Remove something. Nothing is food but something in
        else if ((itemInHand == null && itemToFeedInfo != null) || (itemInHand != null && itemInHand.isFood == false && itemToFeedInfo != null))
        {
            TryRemoveItem_RemoveItem();
        }

        //Something in front. Exchange items. Something is food and both items are different
        else if (itemInHand != null && itemInHand.isFood == true && itemToFeedInfo != null && itemInHand != itemToFeedInfo)
        {
            TryChangeItem_SwapItem(itemInHand);
        }

        //Something in front. Add more of same. Something is food and both items are same
        else if (itemInHand != null && itemToFeedInfo != null && itemInHand == itemToFeedInfo)
        {
            TryAddMoreItem_AddMoreItem(itemInHand);
        }

        //No case found. Just tween and sound
        else
        {
            // Reached when the feeder is empty and the hand is empty or holds a non-food item.
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
        }
    }

    /// <summary>
    /// Takes the whole inventory count at once when the quick-stack key is held or only one is
    /// owned; otherwise opens the splitting menu sized to the inventory count (7 owned gives a
    /// slider up to 7) and lets EnterItemFromSplit_AddItem finish with the chosen amount.
    /// </summary>
    private void TryEnterItem_AddItem(ItemInfo _itemInHand)
    {
        //Quick Stack
        if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[_itemInHand.itemID] == 1)
        {
            //Sound
            AudioManager2.instance.PlaySound("Build_Hit");

            //Put item
            itemToFeedInfo = _itemInHand;
            // Uses the inventory total for this item, not just the selected hotbar slot.
            currQuantity = InventoryManager.instance.itemsInInv[_itemInHand.itemID];
            InventoryManager.instance.RemoveItemFromInv(itemToFeedInfo, currQuantity, true);

            Update_EnableItem();
        }
        //Split stack
        else
        {
            UI_SplittingMenu.instance.ToggleMenu(true, true);
            UI_SplittingMenu.instance.SetupSlider(_itemInHand.itemIcon, InventoryManager.instance.itemsInInv[_itemInHand.itemID]);
            UI_SplittingMenu.instance.onAcceptEvent.AddListener(EnterItemFromSplit_AddItem);
            // The accept callback takes no arguments, so the item is kept here in case the hotbar
            // selection changes before the menu is accepted.
            splitItemInfo = _itemInHand;
            AudioManager2.instance.PlaySound("Inv_ChangeCategory");
            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    /// <summary>
    /// Shared by the add, swap and add-more split callbacks; only the latest chosen item is
    /// remembered.
    /// </summary>
    private ItemInfo splitItemInfo;
    private void EnterItemFromSplit_AddItem()
    {
        //Sound
        AudioManager2.instance.PlaySound("Build_Hit");

        //Put item
        itemToFeedInfo = splitItemInfo;
        // Read from the slider at accept time, so the amount is whatever the player settled on.
        currQuantity = UI_SplittingMenu.instance.GetStackQuantity();
        InventoryManager.instance.RemoveItemFromInv(itemToFeedInfo, currQuantity, true);

        Update_EnableItem();
    }

    /// <summary>
    /// Shared finish for both add paths: feedback, start the rotating indicator, refresh the hint.
    /// </summary>
    private void Update_EnableItem()
    {
        doSimpleTween.Tween();
        rotateCube.enabled = true;
        UpdateKeyTips();
    }

    /// <summary>
    /// The quick path checks how many of the stored item the player owns, not the stored quantity:
    /// with 10 stored and one in the inventory, all 10 come back without a menu. The split path's
    /// slider is capped at the stored quantity.
    /// </summary>
    private void TryRemoveItem_RemoveItem()
    {
        if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[itemToFeedInfo.itemID] == 1)
        {
            //Sound
            AudioManager2.instance.PlaySound("Build_Hit");

            //Take item
            InventoryManager.instance.AddItemToInv_ToTotal(itemToFeedInfo, currQuantity, true);
            // The returned item is equipped so the player holds what was taken out.
            InventoryManager.instance.EquipItemFromScript(itemToFeedInfo);
            itemToFeedInfo = null;
            currQuantity = 0;

            doSimpleTween.Tween();
            rotateCube.enabled = false;
            UpdateKeyTips();
            UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
        }
        else
        {
            UI_SplittingMenu.instance.ToggleMenu(true, true);
            UI_SplittingMenu.instance.SetupSlider(itemToFeedInfo.itemIcon, currQuantity);
            UI_SplittingMenu.instance.onAcceptEvent.AddListener(RemoveItemFromSplit_RemoveItem);
            AudioManager2.instance.PlaySound("Inv_ChangeCategory");
            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    /// <summary>
    /// Returns the chosen amount and keeps the rest: 10 stored and 4 chosen leaves 6 and the feeder
    /// stays active; only at zero is it cleared and its panel closed.
    /// </summary>
    private void RemoveItemFromSplit_RemoveItem()
    {
        //Sound
        AudioManager2.instance.PlaySound("Build_Hit");

        //Remove item
        int q = UI_SplittingMenu.instance.GetStackQuantity();
        InventoryManager.instance.AddItemToInv_ToTotal(itemToFeedInfo, q, true);
        InventoryManager.instance.EquipItemFromScript(itemToFeedInfo);
        currQuantity -= q;

        //Clear if empty
        if (currQuantity <= 0)
        {
            itemToFeedInfo = null;
            currQuantity = 0;

            doSimpleTween.Tween();
            rotateCube.enabled = false;
            UpdateKeyTips();
            UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
        }
    }

    /// <summary>
    /// Swap returns the whole stored stack before taking the new item, so the inventory count read
    /// afterwards includes nothing from the feeder's old stack.
    /// </summary>
    private void TryChangeItem_SwapItem(ItemInfo _itemInHand)
    {
        //Quick Swap
        if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[_itemInHand.itemID] == 1)
        {
            //Sound
            AudioManager2.instance.PlaySound("Build_Hit");

            //Retrieve item in chest
            InventoryManager.instance.AddItemToInv_ToTotal(itemToFeedInfo, currQuantity, true);
            InventoryManager.instance.EquipItemFromScript(itemToFeedInfo);

            //Put item in hand in chest
            itemToFeedInfo = _itemInHand;
            currQuantity = InventoryManager.instance.itemsInInv[_itemInHand.itemID];
            InventoryManager.instance.RemoveItemFromInv(itemToFeedInfo, currQuantity, true);

            doSimpleTween.Tween();
            rotateCube.enabled = true;
            UpdateKeyTips();
        }
        //Split and swap
        else
        {
            UI_SplittingMenu.instance.ToggleMenu(true, true);
            UI_SplittingMenu.instance.SetupSlider(_itemInHand.itemIcon, InventoryManager.instance.itemsInInv[_itemInHand.itemID]);
            UI_SplittingMenu.instance.onAcceptEvent.AddListener(ChangeItemFromSplit_SwapItem);
            splitItemInfo = _itemInHand;
            AudioManager2.instance.PlaySound("Inv_ChangeCategory");
            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    /// <summary>
    /// The old stack is always returned in full; the slider only decides how much of the new item
    /// goes in.
    /// </summary>
    private void ChangeItemFromSplit_SwapItem()
    {
        //Sound
        AudioManager2.instance.PlaySound("Build_Hit");

        //Retrieve item in chest
        InventoryManager.instance.AddItemToInv_ToTotal(itemToFeedInfo, currQuantity, true);
        InventoryManager.instance.EquipItemFromScript(itemToFeedInfo);

        //Put item in hand in chest
        int q2 = UI_SplittingMenu.instance.GetStackQuantity();
        itemToFeedInfo = splitItemInfo;
        currQuantity = q2;
        InventoryManager.instance.RemoveItemFromInv(itemToFeedInfo, currQuantity, true);

        doSimpleTween.Tween();
        rotateCube.enabled = true;
        UpdateKeyTips();
    }

    /// <summary>
    /// Adds to the existing count instead of replacing it: 5 stored plus 3 owned on the quick path
    /// gives 8 and removes 3 from the inventory.
    /// </summary>
    private void TryAddMoreItem_AddMoreItem(ItemInfo _itemInHand)
    {
        if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[_itemInHand.itemID] == 1)
        {
            AudioManager2.instance.PlaySound("Build_Hit");
            itemToFeedInfo = _itemInHand;
            int q = InventoryManager.instance.itemsInInv[_itemInHand.itemID];
            currQuantity = currQuantity + q;
            InventoryManager.instance.RemoveItemFromInv(itemToFeedInfo, q, true);
            doSimpleTween.Tween();
            UpdateKeyTips();
        }
        else
        {
            UI_SplittingMenu.instance.ToggleMenu(true, true);
            UI_SplittingMenu.instance.SetupSlider(_itemInHand.itemIcon, InventoryManager.instance.itemsInInv[_itemInHand.itemID]);
            UI_SplittingMenu.instance.onAcceptEvent.AddListener(AddMoreItemFromSplit_AddMoreItem);
            splitItemInfo = _itemInHand;
            AudioManager2.instance.PlaySound("Inv_ChangeCategory");
            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    private void AddMoreItemFromSplit_AddMoreItem()
    {
        AudioManager2.instance.PlaySound("Build_Hit");
        itemToFeedInfo = splitItemInfo;
        int q = UI_SplittingMenu.instance.GetStackQuantity();
        currQuantity = currQuantity + q;
        InventoryManager.instance.RemoveItemFromInv(itemToFeedInfo, q, true);
        doSimpleTween.Tween();
        UpdateKeyTips();
    }


    /// <summary>
    /// The timer only runs while placed and holding an item, so an empty feeder does not count
    /// down.
    /// </summary>
    private void Update()
    {
        //Set up when placed
        if (gardenItem.objectPlaced == false) { return; }


        //No item to feed
        if(itemToFeedInfo == null)
        {
            return;
        }

        //Update time
        _timeToFeed -= Time.deltaTime;

        //Actions controlled by timer
        if (_timeToFeed <= 0)
        {
            //reset timer
            _timeToFeed = timeToFeed;

            //Check for resources in supplier
            CheckForResourceInSupplier();

            //Grab a player in Detection Radius
            Collider[] colPlayer = Physics.OverlapSphere(transform.position, radius, playerMask);

            // Which collider was hit doesn't matter; effects and stats go to the singletons, not
            // to the detected object.
            if (colPlayer.Length >= 1)
            {
                //Food
                if (itemToFeedInfo.itemType == ItemInfo.ItemType.Consumable && itemToFeedInfo.Can_Eat())
                {
                    //Effect
                    StatusManager.instance.AddEffect(itemToFeedInfo.effectID, itemToFeedInfo);

                    //Stats
                    if (itemToFeedInfo.foodEnergy != 0) { PlayerGarden.instance.AddStat_Energy(itemToFeedInfo.foodEnergy); }
                    if (itemToFeedInfo.foodStamina != 0) { PlayerGarden.instance.AddStat_Stamina(itemToFeedInfo.foodStamina); }

                    //QTY
                    currQuantity--;

                    //Set up null if none
                    if(currQuantity <= 0)
                    {
                        itemToFeedInfo = null;
                        rotateCube.enabled = false;
                        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
                    }

                    //SFX
                    sfx_GiveFood.Play();

                    //tween
                    doSimpleTween.Tween();
                }

                //Potion
                else if (itemToFeedInfo.itemType == ItemInfo.ItemType.Potion && itemToFeedInfo.Can_DrinkPotion())
                {
                    //Effect
                    StatusManager.instance.AddEffect(itemToFeedInfo.effectID, itemToFeedInfo);

                    //Stats
                    if (itemToFeedInfo.foodEnergy != 0) { PlayerGarden.instance.AddStat_Energy(itemToFeedInfo.foodEnergy); }
                    if (itemToFeedInfo.foodStamina != 0) { PlayerGarden.instance.AddStat_Stamina(itemToFeedInfo.foodStamina); }

                    //QTY
                    currQuantity--;

                    //Set up null if none
                    if (currQuantity <= 0)
                    {
                        itemToFeedInfo = null;
                        rotateCube.enabled = false;
                        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
                    }

                    //SFX
                    sfx_GiveFood.Play();

                    //tween
                    doSimpleTween.Tween();
                }
            }
        }
    }

    /// <summary>
    /// Scans the Build layer within 15 units, but a supplier counts only if this feeder is inside
    /// that supplier's own radiusToPicItems. It asks for all but one of the matching item (6 in the
    /// chest requests 5), adds whatever RemoveItemFromChest actually returns, and stops after the
    /// first supplier it draws from. Needs itemToFeedInfo set, which Update guarantees before
    /// calling.
    /// </summary>
    private void CheckForResourceInSupplier()
    {
        //Get all supplier builds
        Collider[] cols = Physics.OverlapSphere(transform.position, 15f, LayerMask.GetMask("Build"));

        foreach (Collider col in cols)
        {
            //Make sure has supplier
            Build_Supplier build_Supplier = col.GetComponent<Build_Supplier>();
            if(build_Supplier != null && Vector3.Distance(transform.position,build_Supplier.transform.position) < build_Supplier.radiusToPicItems)
            {
                //Is item within the supplier
                int chestQuantity = build_Supplier.chest.TryGetQuantityFromItem(itemToFeedInfo.itemID);
                // A chest holding exactly one of the item is left alone.
                if (chestQuantity > 1)
                {
                    //Remove from supplier
                    int itemPickedUp = build_Supplier.chest.RemoveItemFromChest(itemToFeedInfo.itemID, chestQuantity-1);

                    //Add to feeder
                    currQuantity += itemPickedUp;

                    //Tell supplier to update quantity
                    build_Supplier.ItemSupplied();

                    //Return to avoid hitting more suppliers
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Keys combine the garden item's name and build id so several feeders share one save file; an
    /// empty feeder deletes its keys so LoadData restores nothing.
    /// </summary>
    public void SaveData()
    {
        if(itemToFeedInfo != null)
        {
            //Save id
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_itemID", itemToFeedInfo.itemID);
            //Save quantity
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_currQuantity", currQuantity);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_itemID");
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_currQuantity");
        }

    }

    /// <summary>
    /// The saved id is used as an index into ItemList.itemList; the hint is not refreshed here.
    /// </summary>
    public void LoadData()
    {
        //Load info item to use
        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_itemID"))
        {
            int itemID = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_itemID");
            itemToFeedInfo = ItemList.instance.itemList[itemID];

            //Load quantity
            currQuantity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_currQuantity");

            rotateCube.enabled = true;
        }

    }

    /// <summary>
    /// Mirrors TryEnterFood's branch order and conditions, so the hint names the action the next
    /// interaction will take; change both together.
    /// </summary>
    public void UpdateKeyTips()
    {
        //Update UI panel
        if(itemToFeedInfo != null)
        {
            // The panel is only turned on here; the remove and consume paths turn it off when the
            // feeder empties.
            UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_AutoFeeder(gardenItem, this);
        }

        //Hint if none is slected
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            interactable.interactHint = "";
            return;
        }

        //Enable different hints
        ItemInfo itemInHand = InventoryManager.instance.selectedHotbarSlot.itemInfo;

        //Nothing in front. Give something. Something is food
        if (itemInHand != null && itemInHand.isFood == true && itemToFeedInfo == null)
        {
            string translation = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Give food", "Give food");
            interactable.interactHint = translation;
        }

        //Something in front. Remove something. Nothing is food but something in
        else if ((itemInHand == null && itemToFeedInfo != null) || (itemInHand != null && itemInHand.isFood == false && itemToFeedInfo != null))
        {
            string translation = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Take out food", "Take out food");
            interactable.interactHint = translation;
        }

        //Something in front. Exchange items. Something is food and both items are different
        else if (itemInHand != null && itemInHand.isFood == true && itemToFeedInfo != null && itemInHand != itemToFeedInfo)
        {
            string translation = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Swap food", "Swap food");
            interactable.interactHint = translation;
        }

        //Something in front. Add more of same. Something is food and both items are same
        else if (itemInHand != null && itemToFeedInfo != null && itemInHand == itemToFeedInfo)
        {
            string translation = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Add food", "Add food");
            interactable.interactHint = translation;
        }

        //No case found. Hint null
        else
        {
            interactable.interactHint = "";
        }
    }

    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
    }

    /// <summary>
    /// Returns the stored stack to the inventory; the feeder's own fields are left as they are.
    /// </summary>
    public void DropItemsFromBreak()
    {
        if(itemToFeedInfo != null)
        {
            InventoryManager.instance.AddItemToInv(itemToFeedInfo, currQuantity, true);
        }
    }
}

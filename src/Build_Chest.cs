/*
 * Stores a chest's contents as item ID to quantity and opens the chest UI. Contents are saved
 * through the owning garden item's file under keys built from IG_NAME and IG_BUILD_ID, so each
 * placed chest has its own entries. The chest also registers itself with nearby Build_Craft builds
 * so they can draw from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Build_Chest : MonoBehaviour
{
    public int maxSlots = 18;
    public bool showFilterUI = true;
    public float radius = 2f;
    public Dictionary<int, int> itemsInChest = new Dictionary<int, int>(); //itemID, Qnt
    public bool canAddItemsToChest = true;
    public bool fillIfFreeSpace = true;
    public DoSimpleTween doSimpleTween;
    public int subChestTypeIndex;
    public GardenItem gardenItem;
    public bool canToggleAutoFill;
    /// <summary>
    /// A chest without a GardenItem always opens; one with a GardenItem must be placed first. The
    /// filter UI shows only when both canToggleAutoFill and showFilterUI are true.
    /// </summary>
    public void OpenCraftMenu()
    {
        if (gardenItem != null)
        {
            if (!gardenItem.objectPlaced)
            {
                return;
            }
        }

        doSimpleTween.Tween();
        AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
        bool canFilter = false;
        if (canToggleAutoFill)
        {
            canFilter = showFilterUI;
        }
        else
        {
            canFilter = false;
        }
        UI_ChestManager.instance.ToggleMenu(true, canFilter, this, subChestTypeIndex);

        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Chest(this);
    }
    /// <summary>
    /// Adds to an existing entry or creates a new one; for example, adding 3 to an entry holding 5
    /// gives 8. The quantity is not checked.
    /// </summary>
    public void AddItemToChest(int _itemID, int _quantity)
    {
        if (itemsInChest.ContainsKey(_itemID))
        {
            itemsInChest[_itemID] += _quantity;
        }
        else
        {
            itemsInChest.Add(_itemID, _quantity);
        }
    }

    public bool IsItemInChest(int _itemID)
    {
        return itemsInChest.ContainsKey(_itemID);
    }

    /// <summary>
    /// The ID must already be in the chest, otherwise the dictionary indexer throws
    /// KeyNotFoundException. Returns the whole count and drops the key.
    /// </summary>
    public int RemoveAllItemsFromChest(int _itemID)
    {
        int value = itemsInChest[_itemID];
        itemsInChest.Remove(_itemID);
        return value;
    }

    /// <summary>
    /// Clamps the request to the stored amount and returns what was actually taken. For example,
    /// asking for 10 of 4 removes 4, returns 4 and deletes the key. A negative request becomes 0.
    /// The ID must be present.
    /// </summary>
    public int RemoveItemFromChest(int _itemID, int _quantity)
    {
        _quantity = Mathf.Clamp(_quantity, 0, itemsInChest[_itemID]);
        itemsInChest[_itemID] -= _quantity;
        if (itemsInChest[_itemID] <= 0)
        {
            itemsInChest.Remove(_itemID);
        }
        return _quantity;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an absent ID; TryGetQuantityFromItem returns 0 instead.
    /// </summary>
    public int GetQuantityFromItem(int _itemID)
    {
        return itemsInChest[_itemID];
    }
    public void SaveData()
    {
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Chest_itemsInChest", itemsInChest);
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Chest_fillIfFreeSpace", fillIfFreeSpace);
    }
    public void LoadData()
    {
        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Chest_itemsInChest"))
        {
            itemsInChest = gardenItem.es3File.Load<Dictionary<int, int>>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Chest_itemsInChest");
        }
        // A missing auto-fill key loads as true. A missing contents key leaves the current
        // dictionary unchanged.
        fillIfFreeSpace = gardenItem.es3File.Load(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Chest_fillIfFreeSpace", true);
    }

    public void DropItemsFromBreak()
    {
        foreach (var item in itemsInChest)
        {
            var itemInfo = ItemList.instance.itemList[item.Key];
            InventoryManager.instance.AddItemToInv(itemInfo, item.Value, true);
        }
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Chest(this);
    }
    public int TryGetQuantityFromItem(int _itemID)
    {
        if (itemsInChest.ContainsKey(_itemID))
        {
            return itemsInChest[_itemID];
        }
        return 0;
    }

    /// <summary>
    /// Returns the first clonable item with more than one unit, so a lone unit is never offered.
    /// When several items qualify, dictionary iteration order decides which is returned.
    /// </summary>
    public ItemInfo TryGetCreatureFromSupplier()
    {
        foreach (var item in itemsInChest)
        {
            var itemInfo = ItemList.instance.itemList[item.Key];
            if (itemInfo.canBeCloned)
            {
                if (item.Value > 1)
                {
                    return itemInfo;
                }
            }
        }
        return null;
    }

    public void UpdateKeyTips()
    {
        if (showFilterUI)
        {
            UI_ExtraBuildsPanelsManager.instance.ToggleOn_Chest(this, canToggleAutoFill);
        }
        else
        {
            UI_ExtraBuildsPanelsManager.instance.ToggleOn_Chest_NoFilter(this);
        }
    }

    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Chest(this);
    }

    public void UpdateChestInventories()
    {
        // Registers this chest with every Build_Craft within radius on the Build layer.
        // RemoveChestInventories repeats the same sphere query, so it reaches the same builds only
        // if the chest has not moved in between.
        var allCollidersNear = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));
        for (int i = 0; i < allCollidersNear.Length; i++)
        {
            Build_Craft build_Craft = allCollidersNear[i].GetComponent<Build_Craft>();
            if (build_Craft != null)
            {
                build_Craft.AddMoreChests(this);
            }
        }
    }

    public void RemoveChestInventories()
    {
        var allCollidersNear = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));
        for (int i = 0; i < allCollidersNear.Length; i++)
        {
            Build_Craft build_Craft = allCollidersNear[i].GetComponent<Build_Craft>();
            if (build_Craft != null)
            {
                build_Craft.RemoveMoreChests(this);
            }
        }
    }
}

/*
 * Runs a placed supplier that gathers items into its own Build_Chest and hands them back to the
 * player. A timer of about 5.4 to 6.6 seconds alternates its search: collectors one tick, normal
 * chests the next. Each tick moves at most one item stack and always leaves one unit behind in the
 * source. TakeOutItems spawns everything above one unit per stack as pickups aimed at the player.
 * Other builds, such as the spreader, read and drain the same chest through its methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class Build_Supplier : MonoBehaviour
{
    public float radiusToPicItems = 4;
    public Build_Chest chest;

    public DoSimpleTween doSimpleTween;
    public Build_RangeConfig build_RangeConfig;

    /// <summary>
    /// Period between searches, fixed at start to 6 seconds scaled by 0.9 to 1.1.
    /// </summary>
    float timeToWork;
    /// <summary>
    /// Starts at zero, so the first search runs on the first placed frame.
    /// </summary>
    float _timeToWork;
    public GardenItem gardenItem;

    /// <summary>
    /// Starts false, so the first tick searches normal chests and the next tick searches
    /// collectors.
    /// </summary>
    private bool searchType;
    // Start is called before the first frame update
    void Start()
    {
        build_RangeConfig.radius = radiusToPicItems;
        chest.radius = radiusToPicItems;
        timeToWork = 6 * Random.Range(0.9f,1.1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        _timeToWork -= Time.deltaTime;

        if (_timeToWork <= 0)
        {
            _timeToWork = timeToWork;

            if (searchType)
            {
                CheckForCollectors();
            }
            else
            {
                CheckForChests();
            }

            searchType = !searchType;
        }
    }

    /// <summary>
    /// A collider may carry both collector types, so both are checked; the first qualifying stack
    /// from either one ends the tick.
    /// </summary>
    void CheckForCollectors()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radiusToPicItems, LayerMask.GetMask("Build"));

        foreach (Collider c in hitColliders)
        {
            Build_Collector collector = c.GetComponent<Build_Collector>();
            Build_CollectorInv invCollector = c.GetComponent<Build_CollectorInv>();
            if (collector != null)
            {
                foreach (KeyValuePair<int, int> kvp in new Dictionary<int, int>(collector.build_Chest.itemsInChest))
                {
                    // An item is accepted if the supplier already holds it, or if the supplier has
                    // a free slot and fillIfFreeSpace is set.
                    if (chest.IsItemInChest(kvp.Key) || (chest.itemsInChest.Count < chest.maxSlots && chest.fillIfFreeSpace))
                    {
                        if (kvp.Value >= 2)
                        {
                            doSimpleTween.Tween();
                            // Moves all but one unit; for example, a collector holding 7 gives 6
                            // and keeps 1, and stacks of 1 are skipped.
                            int suppliersQuantity = collector.build_Chest.GetQuantityFromItem(kvp.Key);
                            chest.AddItemToChest(kvp.Key, suppliersQuantity - 1);
                            collector.build_Chest.RemoveItemFromChest(kvp.Key, suppliersQuantity - 1);
                            return;
                        }
                    }
                }
            }

            if (invCollector != null)
            {
                foreach (KeyValuePair<int, int> kvp2 in new Dictionary<int, int>(invCollector.build_Chest.itemsInChest))
                {
                    if (chest.IsItemInChest(kvp2.Key) || (chest.itemsInChest.Count < chest.maxSlots && chest.fillIfFreeSpace))
                    {
                        if (kvp2.Value >= 2)
                        {
                            doSimpleTween.Tween();
                            int suppliersQuantity = invCollector.build_Chest.GetQuantityFromItem(kvp2.Key);
                            chest.AddItemToChest(kvp2.Key, suppliersQuantity - 1);
                            invCollector.build_Chest.RemoveItemFromChest(kvp2.Key, suppliersQuantity - 1);
                            return;
                        }
                    }
                }
            }
        }

    }

    void CheckForChests()
    {

        Collider[] hitColliders2 = Physics.OverlapSphere(transform.position, radiusToPicItems, LayerMask.GetMask("Build"));

        foreach (Collider c in hitColliders2)
        {
            Build_NormalChest chest2 = c.GetComponent<Build_NormalChest>();
            if (chest2 != null)
            {
                foreach (KeyValuePair<int, int> kvp in new Dictionary<int, int>(chest2.build_Chest.itemsInChest))
                {
                    // Unlike collectors, normal chests only give items the supplier already holds,
                    // so free slots are never filled from them.
                    if (chest.IsItemInChest(kvp.Key))
                    {
                        if (kvp.Value >= 2)
                        {
                            doSimpleTween.Tween();
                            int suppliersQuantity = chest2.build_Chest.GetQuantityFromItem(kvp.Key);
                            chest.AddItemToChest(kvp.Key, suppliersQuantity - 1);
                            chest2.build_Chest.RemoveItemFromChest(kvp.Key, suppliersQuantity - 1);
                            return;
                        }
                    }

                }
            }
        }
    }

    public void TakeOutItems()
    {
        if (chest.itemsInChest.Count == 0)
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
            return;
        }

        bool hasSpawnedItem = false;

        // The dictionary is copied because RemoveItemFromChest changes it during the loop.
        foreach (KeyValuePair<int, int> kvp in new Dictionary<int, int>(chest.itemsInChest))
        {
            // Single-unit stacks stay behind; a stack of 9 spawns one pickup worth the 8 actually
            // removed.
            if (kvp.Value >= 2)
            {
                ItemInfo itemInfoToSpawn = ItemList.instance.itemList[kvp.Key];

                int result = chest.RemoveItemFromChest(kvp.Key, kvp.Value - 1);

                ItemList.instance.SpawnItemPrefab(itemInfoToSpawn, this.transform.position, result).GetComponent<ItemPrefab>().FirstContact(PlayerGarden.instance.transform);
                hasSpawnedItem = true;
            }
        }

        // The cancel feedback plays when every stack held only one unit, so nothing could be
        // spawned.
        if (hasSpawnedItem)
        {
            AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 5f, 15f);
            UI_ExtraBuildsPanelsManager.instance.Update_Chest();
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
        }
    }

    public bool IsItemInSupplier(int _itemID)
    {
        return chest.itemsInChest.ContainsKey(_itemID);
    }

    /// <summary>
    /// Returns 0 for item IDs that are not held.
    /// </summary>
    public int GetQuantityOfItem(int _itemID)
    {
        if (chest.itemsInChest.ContainsKey(_itemID))
        {
            return chest.itemsInChest[_itemID];
        }
        return 0;
    }

    /// <summary>
    /// Requires the ID to be present, because the dictionary indexer throws on missing keys; the
    /// request is clamped, so asking for 8 when 5 are held removes 5 and deletes the entry.
    /// </summary>
    public int RemoveItemFromSupplier(int _itemID, int _quantity)
    {
        _quantity = Mathf.Clamp(_quantity, 0, chest.itemsInChest[_itemID]);

        chest.itemsInChest[_itemID] -= _quantity;
        if (chest.itemsInChest[_itemID] <= 0)
        {
            chest.itemsInChest.Remove(_itemID);
        }

        return _quantity;
    }

    /// <summary>
    /// Feedback only; callers such as the spreader use it after draining this chest.
    /// </summary>
    public void ItemSupplied()
    {
        doSimpleTween.Tween();
        AudioManager2.instance.PlaySound_Local("Build_CollectionNet_Pickup", transform.position, 5f, 15f);
    }
}

/*
 * Pulls loose item prefabs within a radius into its chest every few seconds and lets the player
 * take most of them back out. Update scans the item layer on a timer. It accepts an item only if
 * the chest already holds that ID, or has a free slot with fillIfFreeSpace set, and moves the
 * stack into the chest before pooling the prefab. TakeOutItems and TakeOutItems_FromScroll spawn
 * each stored stack back out minus one unit, and the remaining helpers read or remove chest
 * entries by item ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class Build_Collector : MonoBehaviour
{
    public float timeToCollect = 2f;
    private float _timeToCollect;

    public float radius = 5f;
    public LayerMask itemMask;

    public Transform wobbleTrans;
    public GardenItem gardenItem;

    public Interactable interactable;

    public DoSimpleTween doSimpleTween;

    public Build_RangeConfig build_RangeConfig;
    public Build_Chest build_Chest;

    private void Start()
    {
        build_RangeConfig.radius = radius;
        // The first scan waits 2 s after Start, independent of timeToCollect.
        _timeToCollect = 2;
    }

    void Update()
    {
        if (!gardenItem.objectPlaced)
            return;
        _timeToCollect -= Time.deltaTime;
        if(_timeToCollect <= 0)
        {
            _timeToCollect = timeToCollect;
            Collider[] foundRes = Physics.OverlapSphere(transform.position, radius, itemMask);
            if(foundRes.Length >= 1)
            {
                for (int i = 0; i < foundRes.Length; i++)
                {
                    ItemPrefab item = foundRes[i].GetComponent<ItemPrefab>();
                    if (build_Chest.TryGetQuantityFromItem(item.itemInfo.itemID) >= 1 || (build_Chest.itemsInChest.Count < build_Chest.maxSlots && build_Chest.fillIfFreeSpace))
                    {
                        // Items currently following the player are left in the world.
                        if (!item.followPlayer)
                        {
                            doSimpleTween.Tween();
                            build_Chest.AddItemToChest(item.itemInfo.itemID, item.quantity);
                            item.DiscardToPool();
                            DoWorkingAnim();
                        }
                    }
                }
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
            return;
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 1.0f * Random.Range(0.85f, 1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
    }

    public void TakeOutItems()
    {
        if(build_Chest.itemsInChest.Count == 0)
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
            return;
        }

        bool hasItemsToSpawn = false;

        // Captured before removal for the achievement check below, which needs every slot in use.
        int maxSlotsTemp = build_Chest.maxSlots;
        int tempItemsCountFromChest = build_Chest.itemsInChest.Count;

        // Iterates over a copy because RemoveItemFromChest changes the chest's dictionary during
        // the loop.
        Dictionary<int, int> dictTemp = new Dictionary<int, int>(build_Chest.itemsInChest);
        foreach (KeyValuePair<int, int> kvp in dictTemp)
        {
            if (kvp.Value >= 2)
            {
                ItemInfo temp = ItemList.instance.itemList[kvp.Key];
                // One unit of each item stays behind, so the chest keeps the ID and goes on
                // accepting it; e.g. 10 stones spawn one stack of 9 and leave 1. Entries of 1 are
                // skipped.
                int total = build_Chest.RemoveItemFromChest(kvp.Key, kvp.Value - 1);
                ItemList.instance.SpawnItemPrefab(temp, transform.position, total).GetComponent<ItemPrefab>().FirstContact(PlayerGarden.instance.transform);

                hasItemsToSpawn = true;
            }
        }

        // If every entry held a single unit, nothing is spawned and the cancel feedback plays.
        if (hasItemsToSpawn)
        {
            AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 5f, 15f);
            ResetWorkingAnim();

            UI_ExtraBuildsPanelsManager.instance.Update_Chest();

            //Achievement   _Automated UnLocker
            if (tempItemsCountFromChest >= maxSlotsTemp)
                SteamIntegration.instance.UnlockAchievement("Goodies", 75);

            GameStats.instance.AddStat_UsedCollectors();
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
        }
    }

    /// <summary>
    /// Same split as TakeOutItems, without sounds, animation reset, UI refresh, achievement or
    /// stats.
    /// </summary>
    public void TakeOutItems_FromScroll()
    {
        Dictionary<int, int> dictTemp = new Dictionary<int, int>(build_Chest.itemsInChest);
        foreach (KeyValuePair<int, int> kvp in dictTemp)
        {
            if (kvp.Value >= 2)
            {
                ItemInfo temp = ItemList.instance.itemList[kvp.Key];
                int total = build_Chest.RemoveItemFromChest(kvp.Key, kvp.Value - 1);
                ItemList.instance.SpawnItemPrefab(temp, transform.position, total).GetComponent<ItemPrefab>().FirstContact(PlayerGarden.instance.transform);
            }
        }
    }

    /// <summary>
    /// Removes the whole entry; the ID must be present here and in GetQuantityFromItem, whereas
    /// TryGetQuantityFromItem returns 0 for a missing ID.
    /// </summary>
    public int RemoveAllItemsFromChest(int _itemID)
    {
        int q = build_Chest.itemsInChest[_itemID];
        build_Chest.itemsInChest.Remove(_itemID);
        return q;
    }
    public bool IsItemInCollector(int _itemID)
    {
        return build_Chest.itemsInChest.ContainsKey(_itemID);
    }
    public int GetQuantityFromItem(int _itemID)
    {
        return build_Chest.itemsInChest[_itemID];
    }
    public int TryGetQuantityFromItem(int _itemID)
    {
        if (build_Chest.itemsInChest.ContainsKey(_itemID))
            return build_Chest.itemsInChest[_itemID];
        else
            return 0;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    public void UpdateKeyTips()
    {
        string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
        // Sets the second hint slot, leaving interactHint untouched.
        interactable.interactHint2 = s;
    }
}

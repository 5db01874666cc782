/*
 * Holds the collector builds registered for an island and hands out stored items from the first
 * powered one. TakeOutItem walks the list in order and skips collectors without power or with
 * empty chests. It removes a single item entry from the first chest that has one, spawns that item
 * at the given position and returns its info.
 */
using System.Collections.Generic;
using UnityEngine;
public class IPG_VacuumsManager : MonoBehaviour
{   
    public List<Build_CollectorInv> build_Vacuums = new List<Build_CollectorInv>();

    public ItemInfo TakeOutItem(Vector3 pos)
    {
        for (int i = 0; i < build_Vacuums.Count; i++)
        {
            if(build_Vacuums[i].isElectrified)
            {
                Build_Chest build_Chest = build_Vacuums[i].build_Chest;
                if (build_Chest.itemsInChest.Count >= 1)
                {
                    // The loop runs over a copy, so removing items from the chest cannot break the
                    // enumeration. It returns on the first entry, so each call takes out at most
                    // one item type.
                    foreach (KeyValuePair<int, int> item in new Dictionary<int, int>(build_Chest.itemsInChest))
                    {
                        ItemInfo itemInfo = ItemList.instance.itemList[item.Key];
                        // The spawned stack size is whatever RemoveItemFromChest returns, not the
                        // stored count itself.
                        int amount = build_Chest.RemoveItemFromChest(item.Key, item.Value);

                        GameObject itemPrefabGO = ItemList.instance.SpawnItemPrefab(itemInfo, pos, amount);
                        itemPrefabGO.GetComponent<ItemPrefab>().FirstContact(PlayerGarden.instance.transform);
                        return itemInfo;
                    }
                }
            }
        }

        // Null means no powered collector held any item.
        return null;
    }

    public void AddBuildToList(Build_CollectorInv _build_Vacuums)
    {
        build_Vacuums.Add(_build_Vacuums);
    }

    public void RemoveBuildToList(Build_CollectorInv _build_Vacuums)
    {
        // Removing a build that is not listed leaves the list unchanged.
        build_Vacuums.Remove(_build_Vacuums);
    }
}

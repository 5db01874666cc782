/*
 * Keeps the list of items shown in the tool bar and rebuilds the bar from it. Each change to
 * extraItemsInHand is followed by a full rebuild, so bar entries follow the list order.
 * GetToolHotbarSlotIndex maps a needed tool type to a list position. UpdateExtraItemsInHand copies
 * the inventory hotbar into the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToolsManager : MonoBehaviour
{
    public static ToolsManager instance;
    public UI_Tool toolPrefab;
    public Transform toolsParent;

    public List<ItemInfo> extraItemsInHand = new List<ItemInfo>();

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateToolsBar();
    }

    public void UpdateToolsBar()
    {
        for (int i = 0; i < toolsParent.childCount; i++)
        {
            // Old entries are removed at the end of the frame, while new ones are appended after
            // them in the meantime.
            Destroy(toolsParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < extraItemsInHand.Count; i++)
        {
            ItemInfo item = extraItemsInHand[i];
            AddToolToBar(item);
        }
    }

    public void UpdateToolsBar_ReplaceTool(ItemInfo _oldItem, ItemInfo _itemToReplace)
    {
        for (int i = 0; i < toolsParent.childCount; i++)
        {
            Destroy(toolsParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < extraItemsInHand.Count; i++)
        {
            ItemInfo item = extraItemsInHand[i];
            // On each match, the old item is removed from the inventory once and replaced in the
            // list before its bar entry is built.
            if (item == _oldItem)
            {
                // Remove from inventory
                InventoryManager.instance.RemoveItemFromInv_Simple(_oldItem);

                // Replace it
                item = _itemToReplace;
                extraItemsInHand[i] = _itemToReplace;
            }

            AddToolToBar(item);
        }
    }

    public void AddToolToBar(ItemInfo _itemInfo)
    {
        // Set Tool Info
        UI_Tool newTool = Instantiate(toolPrefab, toolsParent);
        newTool.SetToolInfo(_itemInfo);
    }

    public void EquipItemToHand(ItemInfo _itemInfo)
    {
        // Equipping an item already in the list removes it, so the call toggles.
        if (extraItemsInHand.Contains(_itemInfo))
        {
            extraItemsInHand.Remove(_itemInfo);
        }
        else
        {
            extraItemsInHand.Add(_itemInfo);
        }

        UpdateToolsBar();
    }

    public void CheckItemFromHand(ItemInfo _itemInfo)
    {
        // When Remove Item from Inventory
        if (_itemInfo != null && InventoryManager.instance.itemsInInv[_itemInfo.itemID] == 0 && extraItemsInHand.Contains(_itemInfo))
        {
            // The item is dropped only once its inventory count reaches zero.
            extraItemsInHand.Remove(_itemInfo);
            UpdateToolsBar();
        }
    }

    public int GetToolHotbarSlotIndex(int _toolNeededType)
    {
        int hotbarIndex = -1;
        
        // Get index
        for (int i = 0; i < extraItemsInHand.Count; i++)
        {
            // The first match wins; -1 means no listed item has that tool type.
            if (extraItemsInHand[i].toolIndex == _toolNeededType)
            {
                hotbarIndex = i;
                break;
            }
        }

        return hotbarIndex;
    }

    public bool ThereIsItemInToolbar(ItemInfo _itemInfo)
    {
        return extraItemsInHand.Contains(_itemInfo);
    }

    public void UpdateExtraItemsInHand()
    {
        // Update slot 1 
        for (int i = 0; i < InventoryManager.instance.hotbarSlotsList.Count; i++)
        {
            // Setting through the indexer does not grow the list, so it must already hold at least
            // as many entries as hotbarSlotsList; the bar is not rebuilt here.
            extraItemsInHand[i] = InventoryManager.instance.hotbarSlotsList[i].itemInfo;
        }
    }
}

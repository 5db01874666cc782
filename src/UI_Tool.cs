/*
 * Binds an item to a hotbar tool entry: SetToolInfo shows the item's icon and copies its name, its
 * info and its right-click time into the linked UI_HotbarSlot as the slot's action time.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FishNet.CodeGenerating;

public class UI_Tool : MonoBehaviour
{
    public ItemInfo itemInfo;

    public Image itemIconImage;
    public UI_HotbarSlot hotbarSlot;

    void Start()
    {

    }

    public void SetToolInfo(ItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;
        itemIconImage.sprite = _itemInfo.itemIcon;
        hotbarSlot.slotName = itemInfo.itemName;
        hotbarSlot.itemInfo = itemInfo;

        float timeToRightClick = itemInfo.timeToRightClick;

        hotbarSlot.timeToAction = timeToRightClick;
    }
}

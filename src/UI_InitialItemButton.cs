/*
 * Holds one starting-item button's index and item. SetCurrentItem passes both to
 * UI_StartingItemManager, which uses the index as this button's child position under the holder.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_InitialItemButton : MonoBehaviour
{
    public int itemIndex;
    public ItemInfo itemInfo;
    public Image itemImage;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetItemInfo(int _index, ItemInfo _itemInfo)
    {
        itemIndex = _index;
        itemInfo = _itemInfo;
        itemImage.sprite = _itemInfo.itemIcon;
    }

    public void SetCurrentItem()
    {
        UI_StartingItemManager.instance.SetItemName(itemIndex, itemInfo);
    }

    public void SelectItem()
    { 
    }
}

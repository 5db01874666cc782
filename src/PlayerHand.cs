/*
 * Singleton that tracks the item the player holds and shows that item's name and icon in the HUD.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayerHand : MonoBehaviour
{
    public static PlayerHand instance;

    public ItemInfo itemInfoInHand;

    public TextMeshProUGUI handItemName;
    public Image handItemImage;

    public SpriteRenderer sp;
    public Sprite trans;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        ResetHandItem();
    }

    private void ResetHandItem()
    {
        this.itemInfoInHand = null;
        handItemName.text = "";
        handItemImage.sprite = this.trans;
    }

    /// <summary>
    /// Swaps items. If the hand already holds an item, that info is written onto the picked-up
    /// world object, which stays in the scene with a regenerated outline. If the hand is empty, the
    /// world object is destroyed instead. The new item's pickup event then fires and the HUD
    /// updates.
    /// </summary>
    public void SetItemToHand(Interactable_Item _interactable_Item, ItemInfo _itemInfo)
    {
        if (this.itemInfoInHand != null)
        {
            _interactable_Item.SetItemInfo(this.itemInfoInHand);

            _interactable_Item.spriteOutline.Regenerate();
        }
        else
        {
            Destroy(_interactable_Item.gameObject);
        }
        
        _itemInfo.onPickupEvent.Invoke();

        this.itemInfoInHand = _itemInfo;

        handItemName.text = _itemInfo.itemName;
        handItemImage.sprite = _itemInfo.itemIcon;
    }
}

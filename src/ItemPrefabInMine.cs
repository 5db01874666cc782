using UnityEngine;

// An item dropped inside the mine; walking over it puts it back in the backpack.
public class ItemPrefabInMine : MonoBehaviour
{
    public ItemInfo itemInfo;
    public int quantity = 1;

    public SpriteRenderer sp;
    public float pickupRadius = 1f;

    bool playerLeft;
    bool collected;

    public void SetupItemInfo(ItemInfo _itemInfo, int _quantity)
    {
        itemInfo = _itemInfo;
        quantity = _quantity;
        if (sp != null) sp.sprite = _itemInfo.itemIcon;
    }

    private void Update()
    {
        if (collected || itemInfo == null || PlayerGarden.instance == null) return;

        float _distance = Vector3.Distance(PlayerGarden.instance.transform.position, transform.position);

        // A freshly dropped item waits until the player has stepped away from it.
        if (!playerLeft)
        {
            if (_distance > pickupRadius) playerLeft = true;
            return;
        }

        if (_distance <= pickupRadius && InventoryManager.instance.itemsInBackpack.Count < InventoryManager.instance.maxSlotsInBackpack)
        {
            collected = true;
            InventoryManager.instance.AddItemToBackpack(itemInfo.itemID, quantity);
            AudioManager2.instance.PlaySound("Item_Pickup");
            Destroy(gameObject);
        }
    }
}

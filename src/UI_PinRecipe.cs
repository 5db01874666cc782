/*
 * Shows a pinned recipe: the item icon plus, for each material, the amount held over the amount
 * needed. Amounts are read from InventoryManager.itemsInInv by item ID. SetupPin fills the slots
 * once. From Start, an InvokeRepeating refresh redraws the counts every second and colours them
 * red when short.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_PinRecipe : MonoBehaviour
{
    public ItemInfo itemInfo;
    public Image itemImage;
    public TextMeshProUGUI[] itemMatNameTextArray;
    public Image[] itemMatIconArray;

    private void Start()
    {
        // The first refresh runs immediately at Start, so SetupPin must already have set itemInfo.
        InvokeRepeating("UpdateQuantity", 0.0f, 1.0f);
    }

    public void SetupPin(ItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;
        itemImage.sprite = _itemInfo.itemIcon;

        // Slots are hidden through their parent objects, then re-enabled one per material. The
        // recipe must have no more materials than there are slots in both arrays.
        for (int i = 0; i < itemMatNameTextArray.Length; i++)
        {
            itemMatNameTextArray[i].transform.parent.gameObject.SetActive(false);
        }

        for (int i = 0; i < itemInfo.itemMaterialList.Length; i++)
        {
            itemMatNameTextArray[i].transform.parent.gameObject.SetActive(true);
            int itemQuantity = InventoryManager.instance.itemsInInv[itemInfo.itemMaterialList[i].itemInfo.itemID];
            string itemInventory = PolyLabs.ShortScale.ParseInt(itemQuantity);
            string itemNeeded = PolyLabs.ShortScale.ParseInt(itemInfo.itemMaterialList[i].quantityNeeded);
            itemMatNameTextArray[i].text = "" + itemInventory + "/" + itemNeeded + "";
            itemMatIconArray[i].sprite = itemInfo.itemMaterialList[i].itemInfo.itemIcon;
        }
    }

    void UpdateQuantity()
    {
        for (int i = 0; i < itemInfo.itemMaterialList.Length; i++)
        {
            int itemQuantity = InventoryManager.instance.itemsInInv[itemInfo.itemMaterialList[i].itemInfo.itemID];
            int itemNeeded = itemInfo.itemMaterialList[i].quantityNeeded;

            string _itemInventory = PolyLabs.ShortScale.ParseInt(itemQuantity);
            string _itemNeeded = PolyLabs.ShortScale.ParseInt(itemNeeded);

            itemMatNameTextArray[i].text = "" + _itemInventory + "/" + _itemNeeded + "";

            // Red marks a material with fewer held than needed, e.g. 3/5; 5/5 or more shows white.
            if (itemQuantity < itemNeeded)
            {
                itemMatNameTextArray[i].color = Color.red;
            }
            else
            {
                itemMatNameTextArray[i].color = Color.white;
            }
        }
    }
}

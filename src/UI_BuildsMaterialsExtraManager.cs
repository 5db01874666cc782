/*
 * Fills a fixed set of material rows with each required item's name, owned count, needed count and
 * icon. Three overloads serve build materials, garden items and plain items. Each overload hides
 * every row first, then enables one row per material in order. The recipe therefore needs no more
 * materials than there are rows. Only the build overload sets a key tip. ResetExtraMaterials hides
 * the rows and clears the tips.
 */
using UnityEngine;

public class UI_BuildsMaterialsExtraManager : MonoBehaviour
{
	public static UI_BuildsMaterialsExtraManager instance;

	public UI_BuildsMaterialExtra[] buildMaterialsList;

	private void Awake()
	{
		instance = this;
	}

	public void SetupExtraMaterials(BuildsMaterialInfo _buildsMaterialInfo)
	{
		for (int i = 0; i < buildMaterialsList.Length; i++)
		{
			buildMaterialsList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < _buildsMaterialInfo.itemMaterialList.Length; j++)
		{
			buildMaterialsList[j].gameObject.SetActive(value: true);
			string itemName = _buildsMaterialInfo.itemMaterialList[j].itemInfo.itemName;
			int num = InventoryManager.instance.QuantityInInv(_buildsMaterialInfo.itemMaterialList[j].itemInfo.itemID);
			int num2 = _buildsMaterialInfo.itemMaterialList[j].quantityNeeded;
			buildMaterialsList[j].SetupInfo(itemName, num, num2, _buildsMaterialInfo.itemMaterialList[j].itemInfo.itemIcon);
		}
		InteractManager.instance.SetKeyTips("Change material", "Click", "", "", "", "");
	}

	public void SetupExtraMaterials(GardenItemInfo _gardenItemInfo)
	{
		for (int i = 0; i < buildMaterialsList.Length; i++)
		{
			buildMaterialsList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < _gardenItemInfo.itemMaterialList.Length; j++)
		{
			buildMaterialsList[j].gameObject.SetActive(value: true);
			string itemName = _gardenItemInfo.itemMaterialList[j].itemInfo.itemName;
			int num = InventoryManager.instance.QuantityInInv(_gardenItemInfo.itemMaterialList[j].itemInfo.itemID);
			// For garden items the shown amount goes through InventoryManager.QuantityNeeded
			// instead of the raw quantityNeeded.
			int num2 = InventoryManager.instance.QuantityNeeded(_gardenItemInfo, _gardenItemInfo.itemMaterialList[j].quantityNeeded);
			buildMaterialsList[j].SetupInfo(itemName, num, num2, _gardenItemInfo.itemMaterialList[j].itemInfo.itemIcon);
		}
	}

	public void SetupExtraMaterials(ItemInfo _itemInfo)
	{
		for (int i = 0; i < buildMaterialsList.Length; i++)
		{
			buildMaterialsList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < _itemInfo.itemMaterialList.Length; j++)
		{
			buildMaterialsList[j].gameObject.SetActive(value: true);
			string itemName = _itemInfo.itemMaterialList[j].itemInfo.itemName;
			int num = InventoryManager.instance.QuantityInInv(_itemInfo.itemMaterialList[j].itemInfo.itemID);
			buildMaterialsList[j].SetupInfo(itemName, num, _itemInfo.itemMaterialList[j].quantityNeeded, _itemInfo.itemMaterialList[j].itemInfo.itemIcon);
		}
	}

	public void ResetExtraMaterials()
	{
		for (int i = 0; i < buildMaterialsList.Length; i++)
		{
			buildMaterialsList[i].gameObject.SetActive(value: false);
		}
		InteractManager.instance.DeleteKeyTips();
		InteractManager.instance.ResetPropTypeTip();
	}
}

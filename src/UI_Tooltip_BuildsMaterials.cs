/*
 * Drives the tooltip for a building material or a material category, following the mouse. For a
 * material, SetInfo shows its localized name and one row per ingredient, with the amount held
 * against the amount needed. For a category it shows only the name. Both paths hide all pooled
 * rows first, and then rebuild the layout now and over the next two frames.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Tooltip_BuildsMaterials : MonoBehaviour
{
	public static UI_Tooltip_BuildsMaterials instance;

	public GameObject buildMaterialsGroup;

	public GameObject group;

	public TextMeshProUGUI selectedItemNameText;

	public VerticalLayoutGroup verticalLayoutGroup1;

	public VerticalLayoutGroup verticalLayoutGroup2;

	public VerticalLayoutGroup verticalLayoutGroup3;

	public UI_BuildMaterial[] buildMaterialsList;

	[HideInInspector]
	public Vector3 finalPos;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Follows the mouse like the build tooltip: the factor is unscaledDeltaTime times 40, so it
	/// works while paused and snaps when the frame rate is under 40 fps.
	/// </summary>
	private void Update()
	{
		Vector3 vector = Input.mousePosition;
		finalPos = Camera.main.ScreenToWorldPoint(new Vector3(vector.x, vector.y, 0.1f));
		base.transform.position = Vector3.Lerp(base.transform.position, finalPos, Time.unscaledDeltaTime * 40f);
	}

	/// <summary>
	/// Names are looked up under "InventoryMenu/" and fall back to the raw name. Ingredient j fills
	/// row j, so buildMaterialsList must have at least as many rows as there are ingredients.
	/// </summary>
	public void SetInfo(BuildsMaterialInfo materialInfo)
	{
		string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/" + materialInfo.materialName, materialInfo.materialName);
		selectedItemNameText.text = translation_TermIfNull;
		for (int i = 0; i < buildMaterialsList.Length; i++)
		{
			buildMaterialsList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < materialInfo.itemMaterialList.Length; j++)
		{
			buildMaterialsList[j].gameObject.SetActive(value: true);
			string itemName = materialInfo.itemMaterialList[j].itemInfo.itemName;
			int quantityInInv = InventoryManager.instance.QuantityInInv(materialInfo.itemMaterialList[j].itemInfo.itemID);
			// The recipe amount is shown as is, with no adjustment through InventoryManager.
			int quantityNeeded = materialInfo.itemMaterialList[j].quantityNeeded;
			buildMaterialsList[j].SetupInfo(itemName, quantityInInv, quantityNeeded, materialInfo.itemMaterialList[j].itemInfo.itemIcon);
		}
		// The ingredients section shows only when there is at least one ingredient, so a material
		// with an empty list shows just its name.
		buildMaterialsGroup.SetActive(materialInfo.itemMaterialList.Length >= 1);
		verticalLayoutGroup1.enabled = false;
		verticalLayoutGroup1.enabled = true;
		StartCoroutine("DelayUpdateTooltip");
	}

	/// <summary>
	/// Takes an index into BuildsMaterialManager.instance.materialCategories, so it must be in
	/// range. It shows only the category's localized name and hides every ingredient row.
	/// </summary>
	public void SetInfo_MaterialCategory(int materialCategoryInfo)
	{
		string categoryName = BuildsMaterialManager.instance.materialCategories[materialCategoryInfo].categoryName;
		string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/" + categoryName, categoryName);
		selectedItemNameText.text = translation_TermIfNull;
		for (int i = 0; i < buildMaterialsList.Length; i++)
		{
			buildMaterialsList[i].gameObject.SetActive(value: false);
		}
		buildMaterialsGroup.SetActive(value: false);
		verticalLayoutGroup1.enabled = false;
		verticalLayoutGroup1.enabled = true;
		StartCoroutine("DelayUpdateTooltip");
	}

	/// <summary>
	/// Started by name, one frame after the change, to rebuild the three layout groups, then the
	/// outer one again on the next frame.
	/// </summary>
	private IEnumerator DelayUpdateTooltip()
	{
		yield return null;
		verticalLayoutGroup1.enabled = false;
		verticalLayoutGroup1.enabled = true;
		verticalLayoutGroup2.enabled = false;
		verticalLayoutGroup2.enabled = true;
		verticalLayoutGroup3.enabled = false;
		verticalLayoutGroup3.enabled = true;
		yield return null;
		verticalLayoutGroup1.enabled = false;
		verticalLayoutGroup1.enabled = true;
	}

	public void ToggleState(bool _state)
	{
		group.SetActive(_state);
	}

	private void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			ToggleState(_state: false);
		}
	}
}

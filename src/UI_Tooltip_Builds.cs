/*
 * Drives the build tooltip, a panel that follows the mouse and shows a build's localized name and
 * description, one row per required material, icons of related builds and the fuel it takes. Other
 * code reaches it through the static instance, calls SetInfo or SetLockItem to fill it, and calls
 * ToggleState to show or hide it. Each fill hides every pooled row or icon first and then turns
 * back on only those the data needs. The layout groups are then rebuilt now and again over the
 * next two frames.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Tooltip_Builds : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so if more than one of these tooltips exists the last one to wake is the one
	/// callers reach.
	/// </summary>
	public static UI_Tooltip_Builds instance;

	public RectTransform rectTransform;

	public RectTransform canvasRectTransform;

	public RectTransform backgroundRectTransform;

	public GameObject buildMaterialsGroup;

	public GameObject group;

	public Image selectedItemImage;

	public TextMeshProUGUI selectedItemNameText;

	public TextMeshProUGUI selectedItemDescText;

	public TextMeshProUGUI selectedItemTypeText;

	public TextMeshProUGUI selectedItemQuantityText;

	public VerticalLayoutGroup verticalLayoutGroup1;

	public VerticalLayoutGroup verticalLayoutGroup2;

	public VerticalLayoutGroup verticalLayoutGroup3;

	public VerticalLayoutGroup verticalLayoutGroup4;

	public RectTransform iconRectTransformParent;

	public UI_BuildMaterial[] buildMaterialsList;

	public GameObject synergyGO;

	public Image[] synergyBuildsIcons;

	public GameObject fuelGO;

	public Image[] fuelBuildsIcons;

	[HideInInspector]
	public Vector3 finalPos;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Moves the tooltip toward the mouse every frame. The Lerp factor is unscaledDeltaTime times
	/// 40, so it keeps following while timeScale is zero. At 60 fps the factor is about 0.67,
	/// covering two thirds of the remaining gap per frame. Below 40 fps it goes past 1 and Lerp
	/// clamps it, so the tooltip snaps straight to the cursor.
	/// </summary>
	private void Update()
	{
		Vector3 vector = Input.mousePosition;
		// The 0.1 depth places the point just in front of Camera.main, which must exist or this
		// line throws.
		finalPos = Camera.main.ScreenToWorldPoint(new Vector3(vector.x, vector.y, 0.1f));
		base.transform.position = Vector3.Lerp(base.transform.position, finalPos, Time.unscaledDeltaTime * 40f);
	}

	public void SetInfo(GardenItemInfo gardenItemInfo)
	{
		// Looks up "Builds/" plus the item name and falls back to the raw name when no translation
		// exists; the description below works the same way.
		string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Builds/" + gardenItemInfo.itemName, gardenItemInfo.itemName);
		selectedItemNameText.text = translation_TermIfNull;
		string translation_TermIfNull2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Builds/" + gardenItemInfo.buildDesc, gardenItemInfo.buildDesc);
		selectedItemDescText.text = translation_TermIfNull2;
		for (int i = 0; i < buildMaterialsList.Length; i++)
		{
			buildMaterialsList[i].gameObject.SetActive(value: false);
		}
		// The buildMaterialsList array must hold at least as many rows as the item has materials,
		// since row j is used for material j.
		for (int j = 0; j < gardenItemInfo.itemMaterialList.Length; j++)
		{
			buildMaterialsList[j].gameObject.SetActive(value: true);
			string itemName = gardenItemInfo.itemMaterialList[j].itemInfo.itemName;
			int quantityInInv = InventoryManager.instance.QuantityInInv(gardenItemInfo.itemMaterialList[j].itemInfo.itemID);
			// Unlike the materials tooltip, the required amount is not used as is but passed
			// through InventoryManager.QuantityNeeded together with the build.
			int num = InventoryManager.instance.QuantityNeeded(gardenItemInfo, gardenItemInfo.itemMaterialList[j].quantityNeeded);
			buildMaterialsList[j].SetupInfo(itemName, quantityInInv, num, gardenItemInfo.itemMaterialList[j].itemInfo.itemIcon);
		}
		// Related-build icons come from two sources, filled in order: first each
		// Build_UnlockNearCrafts component on the placed prefab, then the item's synergyBuilds
		// array at an offset. For example, 2 components and 3 synergy builds fill slots 0–1 and
		// 2–4, so synergyBuildsIcons needs at least 5 entries.
		Build_UnlockNearCrafts[] components = gardenItemInfo.prefabToPlace.GetComponents<Build_UnlockNearCrafts>();
		int num2 = 0;
		int num3 = 0;
		num2 += components.Length;
		if (gardenItemInfo.synergyBuilds != null)
		{
			num3 += gardenItemInfo.synergyBuilds.Length;
		}
		if (num2 + num3 >= 1)
		{
			synergyGO.SetActive(value: true);
			for (int k = 0; k < synergyBuildsIcons.Length; k++)
			{
				synergyBuildsIcons[k].gameObject.SetActive(value: false);
			}
			for (int l = 0; l < num2; l++)
			{
				synergyBuildsIcons[l].gameObject.SetActive(value: true);
				synergyBuildsIcons[l].sprite = components[l].workbenchToApply.buildIcon;
				// The icon stays white once the furthest biome reached is at least the build's
				// unlock biome, and is tinted black otherwise. For example, maxBiomeIndex 2
				// against a requirement of 3 gives black.
				if (IslandsManager.instance.maxBiomeIndex >= components[l].workbenchToApply.biomeNeededToUnlockBuild)
				{
					synergyBuildsIcons[l].color = Color.white;
				}
				else
				{
					synergyBuildsIcons[l].color = Color.black;
				}
			}
			for (int m = 0; m < num3; m++)
			{
				synergyBuildsIcons[num2 + m].gameObject.SetActive(value: true);
				synergyBuildsIcons[num2 + m].sprite = gardenItemInfo.synergyBuilds[m].buildIcon;
				if (IslandsManager.instance.maxBiomeIndex >= gardenItemInfo.synergyBuilds[m].biomeNeededToUnlockBuild)
				{
					synergyBuildsIcons[num2 + m].color = Color.white;
				}
				else
				{
					synergyBuildsIcons[num2 + m].color = Color.black;
				}
			}
		}
		else
		{
			synergyGO.SetActive(value: false);
		}
		// Slot 0 marks energy fuel and slot 1 shows the fuel item's icon. The whole fuel section
		// is hidden when neither applies.
		if (gardenItemInfo.fuelEnergy || gardenItemInfo.fuelItem != null)
		{
			fuelGO.SetActive(value: true);
			if (gardenItemInfo.fuelEnergy)
			{
				fuelBuildsIcons[0].gameObject.SetActive(value: true);
			}
			else
			{
				fuelBuildsIcons[0].gameObject.SetActive(value: false);
			}
			if (gardenItemInfo.fuelItem != null)
			{
				fuelBuildsIcons[1].gameObject.SetActive(value: true);
				fuelBuildsIcons[1].sprite = gardenItemInfo.fuelItem.itemIcon;
			}
			else
			{
				fuelBuildsIcons[1].gameObject.SetActive(value: false);
			}
		}
		else
		{
			fuelGO.SetActive(value: false);
		}
		buildMaterialsGroup.SetActive(value: true);
		// Turning a layout group off and on marks it for a rebuild so it picks up the rows just
		// turned on or off.
		verticalLayoutGroup1.enabled = false;
		verticalLayoutGroup1.enabled = true;
		// Started by name, so renaming DelayUpdateTooltip silently stops the delayed relayout.
		StartCoroutine("DelayUpdateTooltip");
	}

	/// <summary>
	/// Rebuilds all four layout groups one frame after the content changed, then the outer one
	/// again a frame later, once the inner groups have settled their sizes.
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
		verticalLayoutGroup4.enabled = false;
		verticalLayoutGroup4.enabled = true;
		yield return null;
		verticalLayoutGroup1.enabled = false;
		verticalLayoutGroup1.enabled = true;
	}

	/// <summary>
	/// Masks the tooltip for a build the player cannot see yet. It sets the name and description
	/// and hides the materials. The synergy, fuel and icon elements keep whatever the last SetInfo
	/// left there.
	/// </summary>
	public void SetLockItem()
	{
		string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Builds/Unknown", "Unknown");
		selectedItemNameText.text = translation_TermIfNull;
		selectedItemDescText.text = "???";
		buildMaterialsGroup.SetActive(value: false);
		for (int i = 0; i < buildMaterialsList.Length; i++)
		{
			buildMaterialsList[i].gameObject.SetActive(value: false);
		}
	}

	public void ToggleState(bool _state)
	{
		group.SetActive(_state);
	}

	/// <summary>
	/// Hides the tooltip whenever the application loses focus, so it is not left on screen when the
	/// player returns.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			ToggleState(_state: false);
		}
	}
}

/*
 * Drives the item tooltip, which follows the mouse and fills in from an ItemInfo. It shows the
 * name, description and type, food stats, weapon stats, any extra stat rows, the carried quantity
 * and an Equip or Unequip label. SetInfo remembers the item so that UpdateActionButton can run
 * again later against the same item. SetInfo_Hide shows a masked version instead. Either way,
 * sections that do not apply are hidden, and the layout groups are rebuilt now and over the next
 * two frames.
 */
using System;
using System.Collections;
using PolyLabs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Tooltip_Item : MonoBehaviour
{
	public static UI_Tooltip_Item instance;

	public RectTransform rectTransform;

	public RectTransform canvasRectTransform;

	public RectTransform backgroundRectTransform;

	public GameObject group;

	public GameObject quantityGroupGO;

	public Image selectedItemImage;

	public TextMeshProUGUI selectedItemNameText;

	public TextMeshProUGUI selectedItemDescText;

	public TextMeshProUGUI selectedItemTypeText;

	public GameObject selectedItemFoodGroupGO;

	public GameObject selectedItemFoodStaminaGO;

	public TextMeshProUGUI selectedItemFoodStaminaText;

	public GameObject selectedItemFoodEnergyGO;

	public TextMeshProUGUI selectedItemFoodEnergyText;

	public GameObject selectedItemDurationGO;

	public TextMeshProUGUI selectedItemDurationText;

	public TextMeshProUGUI selectedItemQuantityText;

	public GameObject selectedItemWeaponGroupGO;

	public GameObject selectedItemWeaponCreditsGO;

	public TextMeshProUGUI selectedItemWeaponCreditsText;

	public GameObject selectedItemWeaponAmmoGO;

	public Image selectedItemWeaponAmmoIcon;

	public TextMeshProUGUI selectedItemWeaponAmmoText;

	public GameObject selectedItemWeaponStaminaGO;

	public TextMeshProUGUI selectedItemWeaponStaminaText;

	public VerticalLayoutGroup verticalLayoutGroup1;

	public VerticalLayoutGroup verticalLayoutGroup2;

	public VerticalLayoutGroup verticalLayoutGroup3;

	public VerticalLayoutGroup verticalLayoutGroup4;

	public RectTransform iconRectTransformParent;

	public Color statColor;

	public GameObject tooltipExtrasGO;

	public UI_Tooltip_Extra[] tooltip_Extras;

	public GameObject actionGO;

	public TextMeshProUGUI actionText;

	[HideInInspector]
	public Vector3 finalPos;

	/// <summary>
	/// Last item passed to SetInfo; UpdateActionButton reads it, so SetInfo must run before any
	/// direct call to UpdateActionButton.
	/// </summary>
	private ItemInfo itemInfo;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Eases toward the mouse with an unscaled factor of 40 per second; below 40 fps the factor
	/// passes 1 and the clamped Lerp snaps to the cursor.
	/// </summary>
	private void Update()
	{
		Vector3 vector = Input.mousePosition;
		finalPos = Camera.main.ScreenToWorldPoint(new Vector3(vector.x, vector.y, 0.1f));
		base.transform.position = Vector3.Lerp(base.transform.position, finalPos, Time.unscaledDeltaTime * 40f);
	}

	public void SetInfo(ItemInfo _itemInfo, int _quantity, bool _canShowEquip)
	{
		itemInfo = _itemInfo;
		string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + _itemInfo.itemName, _itemInfo.itemName);
		selectedItemNameText.text = translation_TermIfNull;
		selectedItemDescText.gameObject.SetActive(value: true);
		// The description is shown again here because SetInfo_Hide turns it off.
		selectedItemDescText.text = _itemInfo.GetItemDescription();
		UpdateActionButton(_canShowEquip);
		if (_itemInfo.isFood)
		{
			// Each food stat row is shown only when its value is nonzero, so a food with zero
			// stamina leaves that row hidden.
			if (_itemInfo.foodStamina != 0f)
			{
				selectedItemFoodStaminaGO.SetActive(value: true);
				selectedItemFoodStaminaText.text = _itemInfo.foodStamina.ToString();
			}
			else
			{
				selectedItemFoodStaminaGO.SetActive(value: false);
			}
			if (_itemInfo.foodEnergy != 0f)
			{
				selectedItemFoodEnergyGO.SetActive(value: true);
				selectedItemFoodEnergyText.text = _itemInfo.foodEnergy.ToString();
			}
			else
			{
				selectedItemFoodEnergyGO.SetActive(value: false);
			}
			if (_itemInfo.duration != 0f)
			{
				selectedItemDurationGO.SetActive(value: true);
				string empty = string.Empty;
				// Durations up to 60 are shown in seconds as is, so 45 gives "45s". Longer ones
				// are cast to int and then divided as integers into whole minutes, so 150 gives 2
				// and shows "2m".
				if (_itemInfo.duration <= 60f)
				{
					empty = _itemInfo.duration.ToString() + "s";
				}
				else
				{
					int num = (int)_itemInfo.duration / 60;
					empty = num.ToString() + "m";
				}
				// When eating does not reset the duration, the text gets a "+" prefix and is
				// tinted yellow. Otherwise it keeps the plain statColor.
				if (!_itemInfo.resetDurationUponEat)
				{
					selectedItemDurationText.text = "+" + empty;
					selectedItemDurationText.color = Color.yellow;
				}
				else
				{
					selectedItemDurationText.text = empty;
					selectedItemDurationText.color = statColor;
				}
			}
			else
			{
				selectedItemDurationGO.SetActive(value: false);
			}
		}
		// The food block is set after the branch, so non-food items hide it without its inner rows
		// being touched.
		selectedItemFoodGroupGO.SetActive(_itemInfo.isFood);
		if (_itemInfo.isWeapon)
		{
			if (_itemInfo.weaponCreditsOnUse != 0)
			{
				selectedItemWeaponCreditsGO.SetActive(value: true);
				int input = _itemInfo.weaponCreditsOnUse;
				int sizeForFirstMagnitude = 3;
				int maximumMagnitude = 10000;
				bool addBreakEveryNDigits = true;
				// Credits and carried quantity are both formatted through ShortScale.ParseInt with
				// the same arguments: 3, 10000 and breaks turned on.
				string text = ShortScale.ParseInt(input, in sizeForFirstMagnitude, in maximumMagnitude, in addBreakEveryNDigits);
				selectedItemWeaponCreditsText.text = text.ToString();
			}
			else
			{
				selectedItemWeaponCreditsGO.SetActive(value: false);
			}
			if (_itemInfo.weaponAmmoItem != null)
			{
				selectedItemWeaponAmmoGO.SetActive(value: true);
				selectedItemWeaponAmmoIcon.sprite = _itemInfo.weaponAmmoItem.itemIcon;
				selectedItemWeaponAmmoText.text = _itemInfo.weaponAmmoQuantity.ToString();
			}
			else
			{
				selectedItemWeaponAmmoGO.SetActive(value: false);
			}
			if (_itemInfo.weaponUseStamina != 0)
			{
				selectedItemWeaponStaminaGO.SetActive(value: true);
				selectedItemWeaponStaminaText.text = _itemInfo.weaponUseStamina.ToString();
			}
			else
			{
				selectedItemWeaponStaminaGO.SetActive(value: false);
			}
		}
		selectedItemWeaponGroupGO.SetActive(_itemInfo.isWeapon);
		for (int i = 0; i < tooltip_Extras.Length; i++)
		{
			tooltip_Extras[i].gameObject.SetActive(value: false);
		}
		// Stat j fills pooled row j, so tooltip_Extras must have at least as many rows as
		// extraTooltipStats. The second icon shows only when that stat has one.
		for (int j = 0; j < _itemInfo.extraTooltipStats.Length; j++)
		{
			tooltip_Extras[j].gameObject.SetActive(value: true);
			tooltip_Extras[j].itemIcon2.gameObject.SetActive(_itemInfo.extraTooltipStats[j].statIcon2 != null);
			tooltip_Extras[j].Setup(_itemInfo.extraTooltipStats[j].statIcon, _itemInfo.extraTooltipStats[j].statIcon2, _itemInfo.extraTooltipStats[j].statData, _itemInfo.extraTooltipStats[j].statDataColor);
		}
		tooltipExtrasGO.SetActive(_itemInfo.extraTooltipStats.Length >= 1);
		// The type label uses the enum value's name as both the lookup key under "Items/" and the
		// fallback.
		string translation_TermIfNull2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + _itemInfo.itemType.ToString(), _itemInfo.itemType.ToString());
		selectedItemTypeText.text = translation_TermIfNull2;
		// Items that can be crafted only once show no quantity at all.
		quantityGroupGO.SetActive(!_itemInfo.onlyCanCraftOnce);
		if (!_itemInfo.onlyCanCraftOnce)
		{
			int input2 = _quantity;
			int sizeForFirstMagnitude2 = 3;
			int maximumMagnitude2 = 10000;
			bool addBreakEveryNDigits2 = true;
			string text2 = ShortScale.ParseInt(input2, in sizeForFirstMagnitude2, in maximumMagnitude2, in addBreakEveryNDigits2);
			selectedItemQuantityText.text = "x" + text2;
		}
		verticalLayoutGroup1.enabled = false;
		verticalLayoutGroup1.enabled = true;
		StartCoroutine("DelayUpdateTooltip");
	}

	/// <summary>
	/// Masked view of an item: name and type read "???", and the description, food, weapon and
	/// extra-stat sections are hidden. The quantity still shows, as "x0", unless the item can be
	/// crafted only once. The icon and action button keep their last state.
	/// </summary>
	public void SetInfo_Hide(ItemInfo _itemInfo)
	{
		I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + _itemInfo.itemName, _itemInfo.itemName);
		selectedItemNameText.text = "???";
		selectedItemDescText.gameObject.SetActive(value: false);
		selectedItemFoodGroupGO.SetActive(value: false);
		selectedItemWeaponGroupGO.SetActive(value: false);
		tooltipExtrasGO.SetActive(value: false);
		selectedItemTypeText.text = "???";
		quantityGroupGO.SetActive(!_itemInfo.onlyCanCraftOnce);
		if (!_itemInfo.onlyCanCraftOnce)
		{
			selectedItemQuantityText.text = "x0";
		}
		verticalLayoutGroup1.enabled = false;
		verticalLayoutGroup1.enabled = true;
		StartCoroutine("DelayUpdateTooltip");
	}

	/// <summary>
	/// Started by name: after one frame it rebuilds all four layout groups, then the outer one
	/// again after another frame.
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

	/// <summary>
	/// Shows the action button only when the caller allows it and the remembered item can be
	/// equipped. The label reads Unequip while ToolsManager's extraItemsInHand already holds the
	/// item, and Equip otherwise.
	/// </summary>
	public void UpdateActionButton(bool _canShowEquip)
	{
		if (_canShowEquip && itemInfo.canEquip)
		{
			actionGO.SetActive(value: true);
			if (!ToolsManager.instance.extraItemsInHand.Contains(itemInfo))
			{
				string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Equip", "Equip");
				actionText.text = translation_TermIfNull;
			}
			else
			{
				string translation_TermIfNull2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Unequip", "Unequip");
				actionText.text = translation_TermIfNull2;
			}
		}
		else
		{
			actionGO.SetActive(value: false);
		}
	}
}

/*
 * Runs the credit shop menu, where credits buy tiers of upgrades. Category buttons and
 * upgradeGroups are paired by index. Opening the menu picks the first category with an unlocked
 * upgrade, rebuilds the slot list and selects the first slot, which fills the detail panel.
 * BuyUpgrade spends credits and raises the tier. It then refreshes the panel, the slots and the
 * effects on every registered shop building. All upgrade state is read from and written to
 * UpgradesData: skillsUnlocked, skillsTiers and blockedSkillsList, each keyed by an upgrade's
 * upgradeIndex. Credits come from PlayerGarden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Shapes2D;
using TMPro;
using I2.Loc;
using HighlightPlus;
using FishNet.Object;

public class UI_CreditShopManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so other scripts can reach the manager only after this object has woken.
	/// </summary>
	public static UI_CreditShopManager instance;
	public GameObject menuGO;
	public GameObject buyUpgradeParticles;
	[Space]
	public UpgradeGroup[] upgradeGroups;
	/// <summary>
	/// One category of upgrades; its position in upgradeGroups must match the position of its
	/// button in skillCategoryChangeList.
	/// </summary>
	[System.Serializable] public class UpgradeGroup
	{
		public string upgradeGroupName;
		public SkillPerk[] upgradesList;
	}

	[Space]
	public UI_ShopSlot shopSlotPrefab;
	public Transform shopSlotsParent;
	/// <summary>
	/// Index of the shown category, used for both upgradeGroups and skillCategoryChangeList.
	/// </summary>
	public int currSortIndex;

	/// <summary>
	/// The upgrade currently shown in the detail panel; BuyUpgrade and ToggleUpgrade act on it.
	/// </summary>
	public UpgradeInfo upgradeInfo;
	public GameObject selectedShopGO;
	public Image selectedShopImage;
	public TextMeshProUGUI selectedShopNameText;
	public TextMeshProUGUI selectedShopTypeText;
	public TextMeshProUGUI priceText;
	public GridLayoutGroup skillsGridLayoutGroup;

	/// <summary>
	/// One marker per tier; each needs a child at index 1 that is lit for tiers already bought.
	/// </summary>
	public GameObject[] pointsArray;
	public UI_SkillChangeCat[] skillCategoryChangeList;
	public GameObject crosshairGO;
	public Transform skillNameTrans;
	public TextMeshProUGUI skillNameText;
	public Image skillXpBar;
	public TextMeshProUGUI skillLevelText;
	/// <summary>
	/// Slot of the upgrade shown in the detail panel; UpdateShop repoints it to the rebuilt slot.
	/// </summary>
	private UI_ShopSlot currShopSlot;
	/// <summary>
	/// The shop building that opened the menu; BuyUpgrade bounces it, so it must be set through
	/// ToggleMenu.
	/// </summary>
	private Build_CreditShop creditShop;
	public bool canBuySkills;

	void Awake()
	{
		instance = this;
	}
	/// <summary>
	/// Starts at 1, so the first affordability check runs about one second after start, then every
	/// 20 seconds.
	/// </summary>
	private float _timer = 1;
	void Update()
	{
		//Lerp Name
		Vector2 targetNamePos = new Vector3(skillCategoryChangeList[currSortIndex].transform.localPosition.x, skillCategoryChangeList[currSortIndex].transform.localPosition.y + 350, 0);
		// Eases the category title toward a point 350 units above the selected category button.
		skillNameTrans.transform.localPosition = Vector3.Lerp(skillNameTrans.transform.localPosition, targetNamePos, Time.deltaTime * 15);

		//If we can buy an upgrade
		_timer -= Time.deltaTime;
		if (_timer < 0)
		{
			_timer = 20f; //avoid the need to check every frame
			bool _canBuy = CanBuyAnyUpgrade();
			canBuySkills = _canBuy; //this will be useful if we need to check it from elsewhere
			 
			for (int i = 0; i < build_CreditShops.Count; i++)
			{
				build_CreditShops[i].ToggleEffects(_canBuy);
			}
		}
	}

	/// <summary>
	/// Returns true at the first upgrade that is unlocked, below its top tier, and whose next price
	/// is affordable. The next price is costList[current tier]: with costList {10, 20, 40} and tier
	/// 2 it costs 40, and at tier 3 the upgrade is maxed and skipped.
	/// </summary>
	public bool CanBuyAnyUpgrade()
	{
		for (int i = 0; i < upgradeGroups.Length; i++)
		{
			foreach (SkillPerk skillPerk in upgradeGroups[i].upgradesList)
			{
				UpgradeInfo upgradeInfo = skillPerk.perkInfo;
				//Check if upgrade is unlocked
				if (UpgradesData.instance.skillsUnlocked[upgradeInfo.upgradeIndex])
				{
					//Check if the upgrade is not maxlevel
					if (UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] < upgradeInfo.costList.Length)
					{
						//if we have enough credits to buy the upgrade
						int _costFrom = upgradeInfo.costList[UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]];
						if (PlayerGarden.instance.credits >= _costFrom)
						{
							return true;
						}
					}
				}
			}
		}

		return false;
	}

	#region ShopPart
	/// <summary>
	/// Shop buildings whose effects follow canBuySkills; they add and remove themselves through the
	/// two methods below.
	/// </summary>
	public List<Build_CreditShop> build_CreditShops = new List<Build_CreditShop>();
	public void AddSkillShop(Build_CreditShop _build_CreditShop)
	{
		build_CreditShops.Add(_build_CreditShop);
	}
	public void RemoveSkillShop(Build_CreditShop _build_CreditShop)
	{
		build_CreditShops.Remove(_build_CreditShop);
	}

	/// <summary>
	/// Only opening the menu takes over cursor, camera and hand; closing through here just hides
	/// the menu and shows the crosshair, and CloseMenu restores the rest.
	/// </summary>
	public void ToggleMenu(bool _state, Build_CreditShop _CreditShop = null)
	{
		menuGO.SetActive(_state);
		crosshairGO.SetActive(!_state);
		if (_state)
		{
			creditShop = _CreditShop;

			StartCoroutine("UpdateShop");
			InteractManager.instance.ToggleInteractGroup(false);

			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
			PlayerGarden.instance.inMenu = 4;

			//Reset hand item
			PlayerGardenInventory.instance.ResetItemInHand();

			SetSelectedItemInfo_Off();
			InventoryManager.instance.HideBars();

			//Deactivate btn if none of its options are unlocked
			int _idToShow = -1;
			// Each button is shown only if its group has an unlocked upgrade, and _idToShow keeps
			// the first such group. Both branches stop the inner scan at the first unlocked
			// upgrade found.
			for (int i = 0; i < skillCategoryChangeList.Length; i++)
			{
				bool _hasUnlocked = false;
				for (int u = 0; u < upgradeGroups[i].upgradesList.Length; u++)
				{
					if (UpgradesData.instance.skillsUnlocked[upgradeGroups[i].upgradesList[u].perkInfo.upgradeIndex])
					{
						_hasUnlocked = true;
						if (_idToShow == -1)
						{
							_idToShow = i;
						}
						else
						{
							break;
						}
						break;
					}
				}

				skillCategoryChangeList[i].gameObject.SetActive(_hasUnlocked);
			}

			//Set index
			SetSortIndex(_idToShow);
		}
	}

	/// <summary>
	/// Same test as the button loop in ToggleMenu: true once any category holds an unlocked
	/// upgrade.
	/// </summary>
	public bool WeCanOpenBuildShop()
	{
		for (int i = 0; i < skillCategoryChangeList.Length; i++)
		{
			for (int u = 0; u < upgradeGroups[i].upgradesList.Length; u++)
			{
				if (UpgradesData.instance.skillsUnlocked[upgradeGroups[i].upgradesList[u].perkInfo.upgradeIndex])
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so old slots still count as children until the
	/// yield below.
	/// </summary>
	public IEnumerator UpdateShop()
	{
		for (int i = 0; i < shopSlotsParent.childCount; i++)
		{
			Destroy(shopSlotsParent.GetChild(i).gameObject);
		}

		for (int i = 0; i < upgradeGroups[currSortIndex].upgradesList.Length; i++)
		{
			UpgradeInfo _upgradeInfo = upgradeGroups[currSortIndex].upgradesList[i].perkInfo;
			UI_ShopSlot _shopSlot = Instantiate(shopSlotPrefab, shopSlotsParent);
			_shopSlot.initialSortZ = i;

			//Check if we have this upgrade unlocked
			bool _unlocked = UpgradesData.instance.skillsUnlocked[_upgradeInfo.upgradeIndex];

			_shopSlot.SetupInfo(_upgradeInfo, _unlocked);

			// The shown upgrade's slot is rebuilt too, so the new one takes its place.
			if (_upgradeInfo == upgradeInfo)
			{
				currShopSlot = _shopSlot;
			}
		}

		// Waiting one frame lets the destroyed slots leave, so childCount now counts only the new
		// ones.
		yield return null;

		// Up to 5 slots use 1 for constraintCount, 6 to 8 use 2, and 9 or more use 3; for example,
		// 7 slots give 2.
		if (shopSlotsParent.childCount <= 5)
		{
			skillsGridLayoutGroup.constraintCount = 1;
		}
		else if (shopSlotsParent.childCount >= 6 && shopSlotsParent.childCount <= 8)
		{
			skillsGridLayoutGroup.constraintCount = 2;
		}
		else if (shopSlotsParent.childCount >= 9)
		{
			skillsGridLayoutGroup.constraintCount = 3;
		}
	}

	

	/// <summary>
	/// Rebuilds the slot list for the category, marks only its button as selected, and sets the
	/// translated title. The first slot is selected 0.02 seconds later, once the rebuild has run.
	/// </summary>
	public void SetSortIndex(int _index)
	{
		currSortIndex = _index;
		
		AudioManager2.instance.PlaySound("BuildMenu_SelectCategory");

		StartCoroutine("UpdateShop");

		//Slot change category state

		for (int i = 0; i < skillCategoryChangeList.Length; i++)
		{
			skillCategoryChangeList[i].slotState = UI_SkillChangeCat.State.Normal;
		}

		skillCategoryChangeList[currSortIndex].slotState = UI_SkillChangeCat.State.Selected;

		//Character Name
		string _nameTerm = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + upgradeGroups[currSortIndex].upgradeGroupName, upgradeGroups[currSortIndex].upgradeGroupName);
		skillNameText.text = _nameTerm;


		//First Upgrade
		Invoke("SetInitialUpgrade", 0.02f);
	}
	/// <summary>
	/// Takes the first child as the first slot; this relies on the old slots being destroyed by the
	/// time the delayed call fires.
	/// </summary>
	private void SetInitialUpgrade()
	{
		UI_ShopSlot _shopSlot = shopSlotsParent.GetChild(0).GetComponent<UI_ShopSlot>();
		UpgradeInfo _upgradeInfo = _shopSlot.upgradeInfo;
		if (_upgradeInfo != null)
		{
			SetSelectedItemInfo_On(_upgradeInfo, _shopSlot);
		}
		else
		{
			SetSelectedItemInfo_Off();
		}
	}

	/// <summary>
	/// Makes the slot the current one and fills the detail panel with its icon, name, description,
	/// price and tier markers.
	/// </summary>
	public void SetSelectedItemInfo_On(UpgradeInfo _upgradeInfo, UI_ShopSlot _shopSlot)
	{
		currShopSlot = _shopSlot;

		selectedShopGO.SetActive(true);
		upgradeInfo = _upgradeInfo;
		
		selectedShopImage.sprite = _upgradeInfo.upgradeIcon;

		//Up Name
		string _translatedName = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + _upgradeInfo.upgradeName, _upgradeInfo.upgradeName);
		// Locked upgrades show "???" in place of their name.
		if (!UpgradesData.instance.skillsUnlocked[upgradeInfo.upgradeIndex])
		{
			selectedShopNameText.text = "???";
		}
		else
		{
			selectedShopNameText.text = _translatedName;
		}

		UpdateUpgradeDescription();
		
		UpdateUpgradesPoints();
	}

	/// <summary>
	/// Description for the shown upgrade. When replaceStats is present, "$$" in the text becomes
	/// the value for the current tier.
	/// </summary>
	void UpdateUpgradeDescription()
	{
		//This is a special upgradeInfo that changes the desc on every upgrade (from 1 to 2 to 3 to 4... and the stock count)
		if (upgradeInfo.replaceStats.Length >= 1)
		{
			int actualLevel = UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex];
			if (!UpgradesData.instance.skillsUnlocked[upgradeInfo.upgradeIndex])
			{
				selectedShopTypeText.text = "???";
				return;
			}

			// Clamps to the last value: with three replaceStats and tier 5, index 2 is used.
			if (actualLevel >= upgradeInfo.replaceStats.Length)
			{
				actualLevel = upgradeInfo.replaceStats.Length - 1;
			}

			string _descValue = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + upgradeInfo.upgradeDesc, upgradeInfo.upgradeDesc);
			// Wraps the value in orange bold rich-text tags.
			_descValue = _descValue.Replace("$$", "<color=orange><b>" + upgradeInfo.replaceStats[actualLevel].ToString() + "</b></color>");

			selectedShopTypeText.text = _descValue;
		}
		else
		{
			//Desc
			string _descValue = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + upgradeInfo.upgradeDesc, upgradeInfo.upgradeDesc);
			selectedShopTypeText.text = _descValue;
		}
	}
	public void SetSelectedItemInfo_Off()
	{
		selectedShopGO.SetActive(false);
	}

	/// <summary>
	/// Locked upgrades hide all markers and the price. Otherwise the next price is shown, white if
	/// affordable and grey if not, and hidden at the top tier.
	/// </summary>
	private void UpdateUpgradesPoints()
	{
		//Check if we have this upgrade unlocked
		if (!UpgradesData.instance.skillsUnlocked[upgradeInfo.upgradeIndex])
		{
			for (int i = 0; i < pointsArray.Length; i++)
			{
				pointsArray[i].SetActive(false);
			}
			priceText.gameObject.SetActive(false);
			return;
		}

		//Show text info
		if (UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] < upgradeInfo.costList.Length)
		{
			//Price
			priceText.gameObject.SetActive(true);
			priceText.text = QuataVo.ShortScale.ParseInt(upgradeInfo.costList[UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]], 3, 10000, true);

			int _costFrom = upgradeInfo.costList[UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]];
			priceText.color = PlayerGarden.instance.credits >= _costFrom ? Color.white : Color.grey;
		}
		else
		{
			priceText.gameObject.SetActive(false);
		}

		//Show points and highlight unlocked points
		for (int i = 0; i < pointsArray.Length; i++)
		{
			//Reset every board
			pointsArray[i].SetActive(false);

			//Turn off marker for unlocked skills
			pointsArray[i].transform.GetChild(1).gameObject.SetActive(false);
		}

        // Shows one marker per tier: four costs show four markers.
        for (int i = 0; i < upgradeInfo.costList.Length; i++)
        {
			//Enable max cap
			pointsArray[i].SetActive(true);
		}

		// Lights one marker per bought tier, greyed while the upgrade is blocked; for example,
		// tier 2 of 4 lights the first two.
		for (int i = 0; i < UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]; i++)
		{
			pointsArray[i].transform.GetChild(1).gameObject.SetActive(true);
			pointsArray[i].transform.GetChild(1).GetComponent<Image>().color = UpgradesData.instance.blockedSkillsList.Contains(upgradeInfo.upgradeIndex) ? Color.grey : Color.white;
		}
	}

	/// <summary>
	/// The price is read from the current tier before it is raised, so tier 0 pays costList[0] and
	/// ends at tier 1. A failed check only plays the cancel sound.
	/// </summary>
	public void BuyUpgrade()
	{
		int _costFrom = upgradeInfo.costList[UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]];

		if (PlayerGarden.instance.credits >= _costFrom)
		{
			PlayerGarden.instance.RemoveCredits(_costFrom);

			// The tier is raised before the refreshes below, so the panel, sound and achievement
			// checks all see the new tier.
			UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] += 1;

			Instantiate(buyUpgradeParticles, PlayerGarden.instance.transform.position, buyUpgradeParticles.transform.rotation);

			//Billboard Anim
			creditShop.MakeBounce();

			// Panel refresh, then the update event, slot icon and building effects, then a full
			// slot rebuild, since one upgrade can change how others display.
			UpdateUpgradesPoints();
			UpdateUpgradeDescription();

			//Play sound
			if (UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] == 1)
			{
				AudioManager2.instance.PlaySound("Build_CreditShop_BuyUpgradeLearn");
			}
			else
			{
				AudioManager2.instance.PlaySound("Build_CreditShop_BuyUpgrade");
			}
			
			//Search and update objects
			upgradeInfo.onUpdateSkillEvent.Invoke();

			//Update buyBG icon
			currShopSlot.UpdateBuyBGIcon();

			//Billboards bg
			bool _canBuy = CanBuyAnyUpgrade();
			canBuySkills = _canBuy; //this will be useful if we need to check it from elsewhere
			
			for (int i = 0; i < build_CreditShops.Count; i++)
			{
				build_CreditShops[i].ToggleEffects(_canBuy);
			}

			//Update all: due to upgrades that change other upgrades (MaxInventory upg will change item amounts and one shop will need a refresh)
			StartCoroutine("UpdateShop");

			//Achievements
			//Masters
			if (upgradeInfo.costList.Length >= 7 && UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] >= upgradeInfo.costList.Length)
			{
				// Awarded for reaching the top tier of an upgrade that has at least seven tiers.
				SteamIntegration.instance.UnlockAchievement("Mastering a skill", 39);
			}

			//Check for all max
			bool _maxAll = true;
			// _maxAll turns false as soon as any upgrade in any group is below its top tier.
			for (int i = 0; i < upgradeGroups.Length; i++)
			{
				for (int u = 0; u < upgradeGroups[i].upgradesList.Length; u++)
				{
					if (UpgradesData.instance.skillsTiers[upgradeGroups[i].upgradesList[u].perkInfo.upgradeIndex] < upgradeGroups[i].upgradesList[u].perkInfo.costList.Length)
					{
						_maxAll = false;
						break;
					}
				}
			}

			if (_maxAll)
			{
				SteamIntegration.instance.UnlockAchievement("Maxed out", 38);
			}
		}
		else
		{
			//Play sound
			AudioManager2.instance.PlaySound("Cancel");
		}
	}

	/// <summary>
	/// Toggles whether the shown upgrade is in blockedSkillsList, then greys or whitens its lit
	/// markers, sets the slot's blocked mark and raises its update event.
	/// </summary>
	public void ToggleUpgrade()
	{
		//Disable or enable the upgrades
		if (UpgradesData.instance.blockedSkillsList.Contains(upgradeInfo.upgradeIndex))
		{
			UpgradesData.instance.blockedSkillsList.Remove(upgradeInfo.upgradeIndex);
		}
		else
		{
			UpgradesData.instance.blockedSkillsList.Add(upgradeInfo.upgradeIndex);
		}

		//Colour the points parcially
		for (int i = 0; i < UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]; i++)
		{
			// Only markers for bought tiers are recoloured; the rest keep their colour.
			pointsArray[i].transform.GetChild(1).GetComponent<Image>().color = UpgradesData.instance.blockedSkillsList.Contains(upgradeInfo.upgradeIndex) ? Color.grey : Color.white;
		}
		
		//Set shopSlot as blocked
		currShopSlot.blockedGO.SetActive(UpgradesData.instance.blockedSkillsList.Contains(upgradeInfo.upgradeIndex));

		//Search and update objects
		upgradeInfo.onUpdateSkillEvent.Invoke();

		AudioManager2.instance.PlaySound("Inv_ChangeCategory");
	}
	/// <summary>
	/// Same toggle for any slot's button. The detail points are recoloured only when that slot is
	/// the one shown, and onUpdateSkillEvent is raised as in ToggleUpgrade.
	/// </summary>
	public void ToggleUpgradeFromButton(UI_ShopSlot _shopSlot)
	{
		//Disable or enable the upgrades
		if (UpgradesData.instance.blockedSkillsList.Contains(_shopSlot.upgradeInfo.upgradeIndex))
		{
			UpgradesData.instance.blockedSkillsList.Remove(_shopSlot.upgradeInfo.upgradeIndex);
		}
		else
		{
			UpgradesData.instance.blockedSkillsList.Add(_shopSlot.upgradeInfo.upgradeIndex);
		}

		//If its the same shopslot in the main list
		if (_shopSlot == currShopSlot)
		{
			//Colour the points parcially
			for (int i = 0; i < UpgradesData.instance.skillsTiers[_shopSlot.upgradeInfo.upgradeIndex]; i++)
			{
				pointsArray[i].transform.GetChild(1).GetComponent<Image>().color = UpgradesData.instance.blockedSkillsList.Contains(_shopSlot.upgradeInfo.upgradeIndex) ? Color.grey : Color.white;
			}
		}

		//Set shopSlot as blocked
		_shopSlot.blockedGO.SetActive(UpgradesData.instance.blockedSkillsList.Contains(_shopSlot.upgradeInfo.upgradeIndex));

		//Search and update objects
		_shopSlot.upgradeInfo.onUpdateSkillEvent.Invoke();

		AudioManager2.instance.PlaySound("Inv_ChangeCategory");
	}

	#endregion

	/// <summary>
	/// Undoes what opening did: hotbar, interaction, locked and hidden cursor, camera rotation, and
	/// inMenu back to -1, which other scripts read as being in gameplay.
	/// </summary>
	public void CloseMenu()
	{
		ToggleMenu(false);
		InventoryManager.instance.ShowCurrentBar();
		InteractManager.instance.ToggleInteractGroup(true);
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
		PlayerGarden.instance.inMenu = -1;
	}

	/// <summary>
	/// Wrapper holding one upgrade's UpgradeInfo inside a group list.
	/// </summary>
	[System.Serializable]
	public class SkillPerk
	{
		public UpgradeInfo perkInfo;
	}

}

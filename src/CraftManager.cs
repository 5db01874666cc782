/*
 * Runs the crafting menu of a workbench (a Build_Craft): ToggleMenu(true) fills the recipe lists,
 * SelectItemToCraft shows the chosen recipe and its materials, the quantity buttons and the text
 * field change quantityToCraft, and the start and cancel buttons pass the choice on to buildCraft.
 * The fields buildCraft, currItemToCraft and quantityToCraft are shared by every handler, and each
 * quantity change ends in SetupMaterialsList so the craft, less and more buttons match the
 * inventory. menuState picks which of the three panels Update slides into place each frame. The
 * class also counts crafted items per itemID, which hides once-only recipes and unlocks
 * achievements at total thresholds.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TelviVel.FirstPersonController;
using QuataVo;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CraftManager : MonoBehaviour {
	/// <summary>
	/// MenuPreview shows only the recipe list, MenuOpen adds the selected recipe panel, and
	/// MenuItemCrafting adds the panel with the progress of the current craft.
	/// </summary>
	public enum State { MenuPreview, MenuOpen, MenuItemCrafting }

	/// <summary>
	/// Set in Awake, so other objects can reach the menu only after this component has woken.
	/// </summary>
	public static CraftManager instance;

	public GameObject menuGO;
	public Transform craftMenuTrans1;
	public Transform craftMenuTrans2;
	public Transform craftMenuTrans3;
	public int quantityToCraft;
	public TextMeshProUGUI quantityToCraftText;
	public Button quantityLessButton;
	public Button quantityMoreButton;
	public Image craftButtonBG;
	public Sprite craftButtonBG_On;
	public Sprite craftButtonBG_Off;
	public bool canCraft;
	public TextMeshProUGUI craftTittleText;
	public Image craftIconImage;
	public ItemInfo currItemToCraft;
	public Image itemSelectedImage;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI itemTypeText;
	public TextMeshProUGUI quantityOwnedText;
	public TextMeshProUGUI craftDescText;
	public UI_ItemMaterial itemMaterialPrefab;
	public Transform itemMaterialParent;
	public UI_CraftRecipe craftRecipePrefab;
	public Transform craftRecipeParent;
	public Transform craftRecipeNextParent;
	public VerticalLayoutGroup craftRecipesLayoutGroup;
	public GameObject craftRecipesBarGO;
	public GameObject crosshairGO;
	public TextMeshProUGUI craftingItemQuantityLeftText;
	public TextMeshProUGUI craftingItemTimeText;
	public Image craftingItemProgressBar;
	public Image craftingItemIcon;
	public GameObject[] extraCraftButtonsList;
	public GameObject infiniteButtonGO;
	public GameObject customQuantityButtonGO;
	public Transform pinRecipeParent;
	public UI_PinRecipe pinRecipe;
	public TMP_InputField customCraftQuantityInput;
	public GameObject synergyGO;
	public Image[] synergyBuildsIcons;

	/// <summary>
	/// Indexed by itemID, so it must be at least as long as the largest itemID plus one; a nonzero
	/// entry hides a recipe marked onlyCanCraftOnce.
	/// </summary>
	public int[] craftedTimesList;
	public int totalCraftedItems;
	public State menuState;

	/// <summary>
	/// The workbench whose menu is open; it stays set after closing, so UpdateCraftingRecipes can
	/// rebuild the lists for the last workbench.
	/// </summary>
	[HideInInspector] public Build_Craft buildCraft;

	private void Awake() {
		instance = this;
	}

	private void Start() {
	}

	/// <summary>
	/// Each Lerp moves a panel a fraction deltaTime*15 of the remaining distance per frame (about a
	/// quarter at 60 fps), so panels placed off screen by ToggleMenu, SelectItemToCraft or
	/// StartCraftingItem_Custom ease toward their targets.
	/// </summary>
	private void Update() {
		switch (menuState) {
			case State.MenuPreview: {
				craftMenuTrans1.localPosition = Vector3.Lerp(craftMenuTrans1.localPosition, Vector3.zero, Time.deltaTime * 15f);
				break;
			}
			case State.MenuOpen: {
				craftMenuTrans1.localPosition = Vector3.Lerp(craftMenuTrans1.localPosition, new Vector3(-353f, 0f, 0f), Time.deltaTime * 15f);
				craftMenuTrans2.localPosition = Vector3.Lerp(craftMenuTrans2.localPosition, new Vector3(353f, 0f, 0f), Time.deltaTime * 15f);
				break;
			}
			case State.MenuItemCrafting: {
				craftMenuTrans1.localPosition = Vector3.Lerp(craftMenuTrans1.localPosition, new Vector3(-370f, 0f, 0f), Time.deltaTime * 15f);
				craftMenuTrans2.localPosition = Vector3.Lerp(craftMenuTrans2.localPosition, new Vector3(300f, 0f, 0f), Time.deltaTime * 15f);
				craftMenuTrans3.localPosition = Vector3.Lerp(craftMenuTrans3.localPosition, new Vector3(580f, 0f, 0f), Time.deltaTime * 15f);
				UpdateItemCrafting();
				break;
			}
		}
	}



	/// <summary>
	/// Opening needs a non-null _buildCraft; closing only hides the menu and shows the crosshair,
	/// while CloseMenu restores the cursor, camera and inventory bar.
	/// </summary>
	public void ToggleMenu(bool _state, Build_Craft _buildCraft = null) {
		menuGO.SetActive(_state);
		crosshairGO.SetActive(!_state);

		if (_state) {
			AudioManager2.instance.PlaySound("CraftMenu_EnterCraftMenu");

			buildCraft = _buildCraft;
			string _str = LocalizationManager.GetTranslation_TermIfNull("Builds/" + buildCraft.gardenItem.gardenItemInfo.itemName, buildCraft.gardenItem.gardenItemInfo.itemName);
			craftTittleText.text = _str;
			craftIconImage.sprite = buildCraft.gardenItem.gardenItemInfo.buildIcon;
			currItemToCraft = null;

			InteractManager.instance.ToggleInteractGroup(false);

			// If the workbench is already crafting, all three panels start off screen and slide
			// in; otherwise only the list is shown, centered.
			if (buildCraft.currItem != null) {
				menuState = State.MenuItemCrafting;
				craftMenuTrans2.gameObject.SetActive(true);
				craftMenuTrans3.gameObject.SetActive(true);
				craftMenuTrans1.transform.localPosition = new Vector3(-1000f, 0f, 0f);
				craftMenuTrans2.transform.localPosition = new Vector3(1000f, 0f, 0f);
				craftMenuTrans3.transform.localPosition = new Vector3(1280f, 0f, 0f);
			}
			else {
				menuState = State.MenuPreview;
				craftMenuTrans1.transform.localPosition = Vector3.zero;
				craftMenuTrans2.gameObject.SetActive(false);
				craftMenuTrans3.gameObject.SetActive(false);
			}

			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			FirstPersonController.instance.enableCameraRotation = false;

			PlayerGarden.instance.inMenu = 2;
			PlayerGardenInventory.instance.ResetItemInHand();
			InventoryManager.instance.HideBars();

			quantityToCraft = 1;
			string _str2 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str2 + " " + quantityToCraft;

			// Destroy takes effect at the end of the frame, so the old entries still count as
			// children here, and the layout update below waits a frame.
			for (int i = 0; i < craftRecipeParent.childCount; i++) {
				Destroy(craftRecipeParent.GetChild(i).gameObject);
			}
			for (int i = 0; i < craftRecipeNextParent.childCount; i++) {
				Destroy(craftRecipeNextParent.GetChild(i).gameObject);
			}
			for (int i = 0; i < _buildCraft.finalCraftRecipesList.Count; i++) {
				ItemInfo _item = _buildCraft.finalCraftRecipesList[i];

				if (_item.artifactIndex >= 0) {
					ArtifactsManager.instance.GetArtifactTier(_item.artifactIndex);
				}

				// A recipe is listed if it may be crafted again, and only if its biome is at most
				// one past the highest reached. With maxBiomeIndex 1, recipes needing biome 0, 1
				// or 2 appear; one needing 2 goes to the current list only if IPG_List[1] has
				// nextBiomeBought, and otherwise to the next list, flagged through SetupInfo's
				// third argument.
				if (!_item.onlyCanCraftOnce || (_item.onlyCanCraftOnce && craftedTimesList[_item.itemID] == 0)) {
					if (_item.biomeNeededToUnlockRecipe <= IslandsManager.instance.maxBiomeIndex + 1) {
						bool _shownOnCurrBiomes = _item.biomeNeededToUnlockRecipe == 0 ? true : SaveDataGarden.instance.IPG_List[_item.biomeNeededToUnlockRecipe - 1].IsleParentGenerator.nextBiomeBought ? true : false;
						Transform _craftRecipeTrans = _shownOnCurrBiomes ? craftRecipeParent : craftRecipeNextParent;

						UI_CraftRecipe _newCraftRecipe = Instantiate(craftRecipePrefab, _craftRecipeTrans);
						_newCraftRecipe.itemInfo = _item;
						_newCraftRecipe.SetupInfo(_item.itemName, _item.itemIcon, !_shownOnCurrBiomes, _buildCraft.IsBaseRecipe(_item));
						// initialSortZ keeps the recipe's position in finalCraftRecipesList, which
						// skipped recipes leave with gaps.
						_newCraftRecipe.initialSortZ = i;
					}
				}
			}
			StartCoroutine("UpdateRecipesLayoutGroup");

			UpdateSynergies(_buildCraft.gardenItem.gardenItemInfo);

			customCraftQuantityInput.text = "";

			//updateFirstItemIfCrafting
			if (buildCraft.currItem != null) {
				// The coroutine waits one frame so the old entries are gone and child 0 of
				// craftRecipeParent is the first new recipe.
				StartCoroutine("updateFirstItemIfCrafting");
			}
		}
	}
	/// <summary>
	/// currItemToCraft was set to null in ToggleMenu, so the first listed recipe is selected unless
	/// a selection happened during the wait frame; this throws if craftRecipeParent got no
	/// children.
	/// </summary>
	IEnumerator updateFirstItemIfCrafting() {
		yield return null;
		if (currItemToCraft == null) {
			SelectItemToCraft(craftRecipeParent.GetChild(0).GetComponent<UI_CraftRecipe>().itemInfo);

		}
		else {
			SelectItemToCraft(currItemToCraft);
		}
	}
	/// <summary>
	/// Rebuilds both recipe lists with the same filter as ToggleMenu, without touching the
	/// selection or the panels; it does nothing before any workbench has been opened.
	/// </summary>
	public void UpdateCraftingRecipes() {
		if (buildCraft == null) {
			return;
		}

		for (int i = 0; i < craftRecipeParent.childCount; i++) {
			Destroy(craftRecipeParent.GetChild(i).gameObject);
		}
		for (int i = 0; i < craftRecipeNextParent.childCount; i++) {
			Destroy(craftRecipeNextParent.GetChild(i).gameObject);
		}
		for (int i = 0; i < buildCraft.finalCraftRecipesList.Count; i++) {
			ItemInfo _item = buildCraft.finalCraftRecipesList[i];

			if (_item.artifactIndex >= 0) {
				ArtifactsManager.instance.GetArtifactTier(_item.artifactIndex);
			}

			if (!_item.onlyCanCraftOnce || (_item.onlyCanCraftOnce && craftedTimesList[_item.itemID] == 0)) {
				if (_item.biomeNeededToUnlockRecipe <= IslandsManager.instance.maxBiomeIndex + 1) {
					bool _shownOnCurrBiomes = _item.biomeNeededToUnlockRecipe == 0 ? true : SaveDataGarden.instance.IPG_List[_item.biomeNeededToUnlockRecipe - 1].IsleParentGenerator.nextBiomeBought ? true : false;
					Transform _craftRecipeTrans = _shownOnCurrBiomes ? craftRecipeParent : craftRecipeNextParent;

					UI_CraftRecipe _newCraftRecipe = Instantiate(craftRecipePrefab, _craftRecipeTrans);
					_newCraftRecipe.itemInfo = _item;
					_newCraftRecipe.SetupInfo(_item.itemName, _item.itemIcon, !_shownOnCurrBiomes, buildCraft.IsBaseRecipe(_item));
					_newCraftRecipe.initialSortZ = i;
				}
			}
		}
		StartCoroutine("UpdateRecipesLayoutGroup");
	}


	/// <summary>
	/// Runs one frame later, when destroyed entries have left their parents; turning the layout
	/// group off and on again makes it lay out the new entries, and the bar is shown only if some
	/// recipe sits in the next list.
	/// </summary>
	IEnumerator UpdateRecipesLayoutGroup() {
		yield return null;
		craftRecipesLayoutGroup.enabled = false;
		craftRecipesLayoutGroup.enabled = true;
		craftRecipesBarGO.SetActive(craftRecipeNextParent.childCount >= 1);
	}

	/// <summary>
	/// Called every frame in MenuItemCrafting; the third panel hides itself once the workbench has
	/// no current item.
	/// </summary>
	void UpdateItemCrafting() {
		if (buildCraft.currItem != null) {
			if (buildCraft.infinite) {
				string _str = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Infinite", "Infinite");
				craftingItemQuantityLeftText.text = _str;
			}
			else {
				string _quantity;
				_quantity = buildCraft.quantityToCraft.ParseInt(3);
				craftingItemQuantityLeftText.text = "x" + _quantity;
			}

			float timeToCraft = buildCraft._timeToCraft;
			// Whole even values drop the decimal, e.g. 4 shows as "4s", while 2.5 shows as "2.5s".
			string _timeToCraftString = (timeToCraft % 2 == 0) ? timeToCraft.ToString("F0") : timeToCraft.ToString("F1");
			craftingItemTimeText.text = _timeToCraftString + "s";
			// _timeToCraft is used as the seconds left and timeToCraft as the total, so a total of
			// 10 with 4 left fills 0.6 of the bar.
			craftingItemProgressBar.fillAmount = (buildCraft.timeToCraft - buildCraft._timeToCraft) / buildCraft.timeToCraft;
			craftingItemIcon.sprite = buildCraft.currItem.itemIcon;

			craftMenuTrans3.gameObject.SetActive(true);
		}
		else {
			craftMenuTrans3.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Selecting from the preview state moves the recipe panel off screen to the right so Update
	/// slides it in.
	/// </summary>
	public void SelectItemToCraft(ItemInfo _itemInfo) {
		currItemToCraft = _itemInfo;

		if (menuState == State.MenuPreview) {
			craftMenuTrans2.transform.localPosition = new Vector3(1000f, 0f, 0f);
			craftMenuTrans2.gameObject.SetActive(true);
			menuState = State.MenuOpen;
		}

		// Quantity goes back to 1 on every selection, unless the custom quantity field holds text
		// and the item may be crafted more than once.
		quantityToCraft = 1;
		if (customCraftQuantityInput.text != "" && !currItemToCraft.onlyCanCraftOnce) {
			SetCustomQuantity(customCraftQuantityInput.text);
		}
		SetupMaterialsList();

		itemSelectedImage.sprite = currItemToCraft.itemIcon;
		string _str = LocalizationManager.GetTranslation_TermIfNull("Items/" + currItemToCraft.itemName, currItemToCraft.itemName);
		itemNameText.text = _str;
		string _str2 = LocalizationManager.GetTranslation_TermIfNull("Items/" + currItemToCraft.itemType.ToString(), currItemToCraft.itemType.ToString());
		itemTypeText.text = _str2;
		string _str3 = currItemToCraft.GetItemDescription();
		craftDescText.text = _str3;
		string _str4;
		_str4 = InventoryManager.instance.itemsInInv[currItemToCraft.itemID].ParseInt(3);
		string _owned = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Owned:", "Owned:");
		quantityOwnedText.text = _owned + " " + _str4;

		// Once-only items hide the extra quantity buttons; the infinite and custom buttons also
		// need their upgrade flags.
		for (int i = 0; i < extraCraftButtonsList.Length; i++) {
			extraCraftButtonsList[i].SetActive(!currItemToCraft.onlyCanCraftOnce);
		}
		infiniteButtonGO.SetActive(UpgradesData.instance.GetUpgrade_Bool(24) && !currItemToCraft.onlyCanCraftOnce);
		customQuantityButtonGO.SetActive(UpgradesData.instance.GetUpgrade_Bool(25) && !currItemToCraft.onlyCanCraftOnce);

		// Items that yield more than one per craft also show the total, e.g. 3 crafts of a yield
		// of 2 read "Craft 3 (x6)".
		if (currItemToCraft.quantityWhenCrafted == 1 || currItemToCraft.onlyCanCraftOnce) {
			string _quantityToCraft = quantityToCraft.ParseInt(3);
			string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str5 + " " + _quantityToCraft;
		}
		else {
			string _quantityToCraft = quantityToCraft.ParseInt(3);
			string _str6 = (quantityToCraft * currItemToCraft.quantityWhenCrafted).ParseInt(3);
			string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str5 + " " + _quantityToCraft + " (x" + _str6 + ")";
		}

		AudioManager2.instance.PlaySound("CraftMenu_SelectRecipe");
	}

	/// <summary>
	/// The craft button's sprite is the gate: SetupMaterialsList sets it to the off sprite when any
	/// material is short for quantityToCraft.
	/// </summary>
	public void StartCraftingItem_Custom() {
		if (craftButtonBG.sprite == craftButtonBG_Off) {
			AudioManager2.instance.PlaySound("Cancel");
			return;
		}
		// Pressing craft again for the item already being crafted does nothing, with no sound.
		if (buildCraft.currItem == currItemToCraft) {
			return;
		}
		AudioManager2.instance.PlaySound("CraftMenu_Craft");
		buildCraft.SetItemToCraft(currItemToCraft, quantityToCraft, false);

		if (menuState == State.MenuOpen) {
			craftMenuTrans3.transform.localPosition = new Vector3(1000f, 0f, 0f);
			craftMenuTrans3.gameObject.SetActive(true);
			menuState = State.MenuItemCrafting;
		}

		SetupMaterialsList();
	}
	/// <summary>
	/// Pressing infinite again for the item already crafting without end stops it and keeps the
	/// menu open; any other case starts infinite crafting and closes the menu.
	/// </summary>
	public void StartCraftingItem_Infinite() {
		AudioManager2.instance.PlaySound("CraftMenu_Craft");
		if (buildCraft.infinite && buildCraft.currItem == currItemToCraft) {
			buildCraft.ResetItem();
			return;
		}
		buildCraft.SetItemToCraft_Infinite(currItemToCraft, false);

		CloseMenu();
	}
	/// <summary>
	/// Returns to the two-panel state and refreshes the materials, since the buttons depend on the
	/// inventory after cancelling.
	/// </summary>
	public void CancelCraftingItem() {
		buildCraft.CancelCraftingItem();

		craftMenuTrans3.gameObject.SetActive(false);
		menuState = State.MenuOpen;

		SetupMaterialsList();
	}

	/// <summary>
	/// One pin at a time: Destroy is deferred to the end of the frame, so GetChild(0) still returns
	/// the old pin here. Pinning the recipe already pinned removes it, and any other recipe
	/// replaces it.
	/// </summary>
	public void PinRecipe() {
		if (pinRecipeParent.childCount >= 1) {
			Destroy(pinRecipeParent.GetChild(0).gameObject);
			if (pinRecipeParent.GetChild(0).GetComponent<UI_PinRecipe>().itemInfo == currItemToCraft) {
				AudioManager2.instance.PlaySound("CraftMenu_PinRecipe_Off");
				return;
			}
		}
		AudioManager2.instance.PlaySound("CraftMenu_PinRecipe_On");
		Instantiate(pinRecipe, pinRecipeParent).SetupPin(currItemToCraft);
	}

	/// <summary>
	/// The maximum craft count is the smallest inventory/needed quotient over all materials. With
	/// 10 wood needing 2 (5) and 7 stone needing 3 (2), the maximum is 2 and half of it is 1; a
	/// maximum of 0 or 1 leaves nothing to halve and plays the cancel sound.
	/// </summary>
	public void ChangeCraftQuantity_Half() {
		List<int> _allowedQuantities = new List<int>();
		for (int i = 0; i < currItemToCraft.itemMaterialList.Length; i++) {
			ItemInfo.ItemMaterial _itemMaterial = currItemToCraft.itemMaterialList[i];
			int quantity = InventoryManager.instance.itemsInInv[_itemMaterial.itemInfo.itemID] / _itemMaterial.quantityNeeded;
			_allowedQuantities.Add(quantity);
		}

		int _minIndex = 0;
		int _minQuantity = 0;
		for (int i = 0; i < _allowedQuantities.Count; i++) {
			if (i == 0 || _allowedQuantities[i] < _minQuantity) {
				_minQuantity = _allowedQuantities[i];
				_minIndex = i;
			}
		}
		int _quantityToAllow = _allowedQuantities[_minIndex];
		if (_quantityToAllow == 0 || _quantityToAllow / 2 == 0) {
			AudioManager2.instance.PlaySound("Cancel");
			return;
		}

		quantityToCraft = _quantityToAllow / 2;

		if (currItemToCraft.quantityWhenCrafted == 1) {
			string _quantityToCraft = quantityToCraft.ParseInt(3);
			string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str5 + " " + _quantityToCraft;
		}
		else {
			string _quantityToCraft = quantityToCraft.ParseInt(3);
			string _str6 = (quantityToCraft * currItemToCraft.quantityWhenCrafted).ParseInt(3);
			string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str5 + " " + _quantityToCraft + " (x" + _str6 + ")";
		}

		AudioManager2.instance.PlaySound("CraftMenu_ChangeQuantity");

		SetupMaterialsList();
	}

	/// <summary>
	/// Uses the same per-material minimum as ChangeCraftQuantity_Half but takes it whole, e.g. 2 in
	/// that example; nothing changes when no craft is affordable.
	/// </summary>
	public void ChangeCraftQuantity_Max() {
		List<int> _allowedQuantities = new List<int>();
		for (int i = 0; i < currItemToCraft.itemMaterialList.Length; i++) {
			ItemInfo.ItemMaterial _itemMaterial = currItemToCraft.itemMaterialList[i];
			int quantity = InventoryManager.instance.itemsInInv[_itemMaterial.itemInfo.itemID] / _itemMaterial.quantityNeeded;
			_allowedQuantities.Add(quantity);
		}

		int _minIndex = 0;
		int _minQuantity = 0;
		for (int i = 0; i < _allowedQuantities.Count; i++) {
			if (i == 0 || _allowedQuantities[i] < _minQuantity) {
				_minQuantity = _allowedQuantities[i];
				_minIndex = i;
			}
		}
		int _quantityToAllow = _allowedQuantities[_minIndex];
		if (_quantityToAllow == 0) {
			AudioManager2.instance.PlaySound("Cancel");
			return;
		}

		quantityToCraft = _quantityToAllow;

		if (currItemToCraft.quantityWhenCrafted == 1) {
			string _quantityToCraft = quantityToCraft.ParseInt(3);
			string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str5 + " " + _quantityToCraft;
		}
		else {
			string _quantityToCraft = quantityToCraft.ParseInt(3);
			string _str6 = (quantityToCraft * currItemToCraft.quantityWhenCrafted).ParseInt(3);
			string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str5 + " " + _quantityToCraft + " (x" + _str6 + ")";
		}

		AudioManager2.instance.PlaySound("CraftMenu_ChangeQuantity");

		SetupMaterialsList();
	}

	/// <summary>
	/// ToggleMenu(false) must run first so the menu hides before the crosshair, cursor lock and
	/// camera come back; inMenu -1 marks that no menu is open.
	/// </summary>
	public void CloseMenu() {
		ToggleMenu(false);
		InventoryManager.instance.ShowCurrentBar();
		InteractManager.instance.ToggleInteractGroup(true);
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		FirstPersonController.instance.enableCameraRotation = true;
		PlayerGarden.instance.inMenu = -1;
		UI_Tooltip_Item.instance.ToggleState(false);

		InteractManager.instance.LookInteractAgain();
	}

	/// <summary>
	/// Takes positive or negative steps; the less and more buttons, which SetupMaterialsList
	/// updates, are what keep the value at 1 or above and affordable.
	/// </summary>
	public void AddQuantityToCraft(int _quantity) {
		quantityToCraft += _quantity;

		if (currItemToCraft.quantityWhenCrafted == 1) {
			string _quantityToCraft = quantityToCraft.ParseInt(3);
			string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str5 + " " + _quantityToCraft;
		}
		else {
			string _quantityToCraft = quantityToCraft.ParseInt(3);
			string _str6 = (quantityToCraft * currItemToCraft.quantityWhenCrafted).ParseInt(3);
			string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
			quantityToCraftText.text = _str5 + " " + _quantityToCraft + " (x" + _str6 + ")";
		}

		AudioManager2.instance.PlaySound("CraftMenu_ChangeQuantity");

		SetupMaterialsList();
	}

	/// <summary>
	/// Counts the materials with enough for quantityToCraft and those with enough for one more
	/// craft. With 7 owned, 3 needed each and a quantity of 2, 6 is covered but 9 is not, so
	/// crafting is allowed and the more button is off.
	/// </summary>
	void SetupMaterialsList() {
		int _itemsOk = 0;
		int _itemsOkNext = 0;
		for (int i = 0; i < itemMaterialParent.childCount; i++) {
			Destroy(itemMaterialParent.GetChild(i).gameObject);
		}
		for (int i = 0; i < currItemToCraft.itemMaterialList.Length; i++) {
			UI_ItemMaterial _item = Instantiate(itemMaterialPrefab, itemMaterialParent);
			ItemInfo.ItemMaterial _itemMaterial = currItemToCraft.itemMaterialList[i];
			_item.SetupInfo(_itemMaterial.itemInfo.itemName, _itemMaterial.itemInfo.itemIcon, InventoryManager.instance.itemsInInv[_itemMaterial.itemInfo.itemID], _itemMaterial.quantityNeeded * quantityToCraft);
			if (InventoryManager.instance.itemsInInv[_itemMaterial.itemInfo.itemID] >= _itemMaterial.quantityNeeded * quantityToCraft) {
				_itemsOk++;
			}
			if (InventoryManager.instance.itemsInInv[_itemMaterial.itemInfo.itemID] >= _itemMaterial.quantityNeeded * (quantityToCraft + 1)) {
				_itemsOkNext++;
			}
		}
		if (_itemsOk < currItemToCraft.itemMaterialList.Length) {
			craftButtonBG.sprite = craftButtonBG_Off;
		}
		else {
			craftButtonBG.sprite = craftButtonBG_On;
		}

		UpdateLessMoreButtons(_itemsOkNext);
	}
	/// <summary>
	/// The less button is off at a quantity of 1, and the more button is off unless every material
	/// covers quantityToCraft+1.
	/// </summary>
	void UpdateLessMoreButtons(int _itemsOkNext) {
		if (quantityToCraft <= 1) {
			quantityLessButton.interactable = false;
		}
		else {
			quantityLessButton.interactable = true;
		}
		if (_itemsOkNext < currItemToCraft.itemMaterialList.Length) {
			quantityMoreButton.interactable = false;
		}
		else {
			quantityMoreButton.interactable = true;
		}
	}

	/// <summary>
	/// Clamps the typed value to 1..1000000, e.g. "2500000" gives 1000000 and "-5" gives 1; an
	/// empty field or "0" gives 1. _callBadFeedback stays true when the quantity does not change,
	/// and then no text, sound or material update follows.
	/// </summary>
	public void SetCustomQuantity(string _quantity) {
		int _convertedQuantity = 1;
		bool _callBadFeedback = true;
		if (_quantity == string.Empty || _quantity == "0") {
			if (quantityToCraft != 1) {
				quantityToCraft = 1;
				_callBadFeedback = false;
			}
		}
		else if (int.TryParse(_quantity, out _convertedQuantity)) {
			if (_convertedQuantity > 1000000) {
				_convertedQuantity = 1000000;
			}
			if (_convertedQuantity <= 0) {
				_convertedQuantity = 1;
			}
			if (quantityToCraft != _convertedQuantity) {
				quantityToCraft = _convertedQuantity;
				_callBadFeedback = false;
			}
		}
		else {
			// A failed TryParse leaves _convertedQuantity at 0, so the value set here is 1.
			if (_convertedQuantity <= 0) {
				_convertedQuantity = 1;
			}
			if (quantityToCraft != 1000000) {
				quantityToCraft = _convertedQuantity;
				_callBadFeedback = false;
			}
		}

		if (!_callBadFeedback) {
			if (currItemToCraft.quantityWhenCrafted == 1) {
				string _quantityToCraft = quantityToCraft.ParseInt(3);
				string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
				quantityToCraftText.text = _str5 + " " + _quantityToCraft;
			}
			else {
				string _quantityToCraft = quantityToCraft.ParseInt(3);
				string _str6 = (quantityToCraft * currItemToCraft.quantityWhenCrafted).ParseInt(3);
				string _str5 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Craft", "Craft");
				quantityToCraftText.text = _str5 + " " + _quantityToCraft + " (x" + _str6 + ")";
			}

			AudioManager2.instance.PlaySound("CraftMenu_ChangeQuantity");

			SetupMaterialsList();
		}
	}

	/// <summary>
	/// Each threshold is checked on every call, so an achievement already past is asked to unlock
	/// again on each later craft.
	/// </summary>
	public void AddQuantityOfCraftedItems(int _itemID, int _quantity) {
		craftedTimesList[_itemID] += _quantity;
		totalCraftedItems += _quantity;

		if (totalCraftedItems >= 100) {
			SteamIntegration.instance.UnlockAchievement("Crafting enthusiast", 51);
		}
		if (totalCraftedItems >= 1000) {
			SteamIntegration.instance.UnlockAchievement("Prolific crafter", 52);
		}
		if (totalCraftedItems >= 5000) {
			SteamIntegration.instance.UnlockAchievement("Masterful producer", 53);
		}
		if (totalCraftedItems >= 10000) {
			SteamIntegration.instance.UnlockAchievement("Virtuoso", 54);
		}
	}

	/// <summary>
	/// Fills the icon slots in one run: first one per Build_UnlockNearCrafts component on the
	/// build's prefab, then one per synergyBuilds entry. With 2 components and 1 synergy, slots 0
	/// and 1 are the unlocks and slot 2 is the synergy. synergyBuildsIcons must hold at least that
	/// many slots.
	/// </summary>
	public void UpdateSynergies(GardenItemInfo gardenItemInfo) {
		Build_UnlockNearCrafts[] _unlockNearCrafts = gardenItemInfo.prefabToPlace.GetComponents<Build_UnlockNearCrafts>();
		int _unlockCount = 0;
		int _synergyCount = 0;

		_unlockCount += _unlockNearCrafts.Length;
		if (gardenItemInfo.synergyBuilds != null) {
			_synergyCount += gardenItemInfo.synergyBuilds.Length;
		}

		if (_unlockCount + _synergyCount >= 1) {
			synergyGO.SetActive(true);
			// Every slot is hidden first, so slots left over from a build with more icons do not
			// stay visible.
			for (int i = 0; i < synergyBuildsIcons.Length; i++) {
				synergyBuildsIcons[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < _unlockCount; i++) {
				synergyBuildsIcons[i].gameObject.SetActive(true);
				synergyBuildsIcons[i].sprite = _unlockNearCrafts[i].workbenchToApply.buildIcon;
				// Builds whose biome has been reached show white; those not yet reached are tinted
				// black.
				if (IslandsManager.instance.maxBiomeIndex >= _unlockNearCrafts[i].workbenchToApply.biomeNeededToUnlockBuild) {
					synergyBuildsIcons[i].color = Color.white;
				}
				else {
					synergyBuildsIcons[i].color = Color.black;
				}
			}
			for (int i = 0; i < _synergyCount; i++) {
				synergyBuildsIcons[_unlockCount + i].gameObject.SetActive(true);
				synergyBuildsIcons[_unlockCount + i].sprite = gardenItemInfo.synergyBuilds[i].buildIcon;
				if (IslandsManager.instance.maxBiomeIndex >= gardenItemInfo.synergyBuilds[i].biomeNeededToUnlockBuild) {
					synergyBuildsIcons[_unlockCount + i].color = Color.white;
				}
				else {
					synergyBuildsIcons[_unlockCount + i].color = Color.black;
				}
			}
		}
		else {
			synergyGO.SetActive(false);
		}
	}
}

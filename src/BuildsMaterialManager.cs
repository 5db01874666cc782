/*
 * Runs the build material and paint picker. Opening it with ToggleMenu(true) frees the cursor,
 * stops camera rotation, sets the player's inMenu to 14, plays the item's right-click sound, and
 * rebuilds either the category and variant buttons or the paint buttons. SetMaterialToUse,
 * SetColorToUse and SetCategory store the choice, and CloseMenu restores normal play. The
 * component also holds materialsList, which BuildCustomizer indexes. currVariantIndex remembers
 * the last variant picked in each category.
 */
using UnityEngine;
using EasyBuildSystem.Features.Runtime.Buildings.Part;
using TelviVel.FirstPersonController;

public class BuildsMaterialManager : MonoBehaviour
{
	#region Singleton
	public static BuildsMaterialManager instance;
	private void Awake()
	{
		instance = this;
	}
	#endregion

	public GameObject menuGO;

	public Transform materialCategoryParent;
	public Transform materialParent;

	public UI_BuildsMaterialCategory buildsCategoryPrefab;
	public UI_BuildsMaterial buildsMaterialPrefab;
	public UI_BuildsColor buildsColorPrefab;

	[Space(42)]
	public int materialInUse;
	public int colorInUse;
	[HideInInspector] public int colorInUseHidden;

	[HideInInspector] public int currCategory;
	/// <summary>
	/// Allocated in Start with one slot per category, each starting at 0.
	/// </summary>
	public int[] currVariantIndex;

	public BuildsMaterialInfo[] materialsList;

	[Space(42)]
	public MaterialCategory[] materialCategories;
	public Sprite[] paintIconsList;

	[System.Serializable]
	public class MaterialCategory
	{
		public string categoryName;
		public BuildsMaterialInfo[] buildsMaterialsList;
	}

	private void Start()
	{
		// colorInUseHidden starts at 1, while colorInUse keeps its serialized value until
		// SetColorToUse sets both.
		colorInUseHidden = 1;
		currVariantIndex = new int[materialCategories.Length];
	}

	public void ToggleMenu(bool _state, ItemInfo _itemInfo = null, bool materialsMenu = true)
	{
		menuGO.SetActive(_state);

		if (_state)
		{
			InventoryManager.instance.HideBars();
			InteractManager.instance.ToggleInteractGroup(false);
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			FirstPersonController.instance.enableCameraRotation = false;
			PlayerGarden.instance.inMenu = 14;
			PlayerGardenInventory.instance.ResetItemInHand();
			InventoryManager.instance.HideBars();
			// Opening the menu requires a non-null _itemInfo, whose sfx_RightClick names the sound
			// to play.
			AudioManager2.instance.PlaySound(_itemInfo.sfx_RightClick);

			if (materialsMenu)
			{
				UpdateMaterialsButtons();
			}
			else
			{
				UpdateColorsButtons();
			}
		}
	}

	void UpdateMaterialsButtons()
	{
		materialCategoryParent.gameObject.SetActive(true);

		// The category column sits at x -300 and the variants at +300, whereas the colors layout
		// centers the variants at 0.
		materialCategoryParent.localPosition = new Vector3(-300, 0, 0);
		materialParent.localPosition = new Vector3(300, 0, 0);

		for (int i = 0; i < materialCategoryParent.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount and indexing stay stable
			// during this loop.
			Destroy(materialCategoryParent.GetChild(i).gameObject);
		}

		for (int categoryIndex = 0; categoryIndex < materialCategories.Length; categoryIndex++)
		{
			UI_BuildsMaterialCategory _tempButton = Instantiate(buildsCategoryPrefab, materialCategoryParent);

			bool _isHighlighted = (categoryIndex == currCategory);

			// The icon is the first texture of the category's first material, so every category
			// needs at least one material with at least one texture. A new Sprite is created each
			// time the menu opens.
			Texture2D _texture = materialCategories[categoryIndex].buildsMaterialsList[0].materialsTextureList[0];
			Sprite _sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);

			_tempButton.SetInfo(categoryIndex, _sprite, _isHighlighted);
		}

		UpdateMaterialVariants();
	}

	void UpdateMaterialVariants()
	{
		for (int i = 0; i < materialParent.childCount; i++)
		{
			Destroy(materialParent.GetChild(i).gameObject);
		}

		for (int variantIndex = 0; variantIndex < materialCategories[currCategory].buildsMaterialsList.Length; variantIndex++)
		{
			UI_BuildsMaterial _tempButton = Instantiate(buildsMaterialPrefab, materialParent);

			bool _isHighlighted = (variantIndex == currVariantIndex[currCategory]);

			_tempButton.SetInfo(variantIndex, materialCategories[currCategory].buildsMaterialsList[variantIndex], _isHighlighted);
		}
	}

	void UpdateColorsButtons()
	{
		materialCategoryParent.gameObject.SetActive(false);

		materialParent.localPosition = new Vector3(0, 0, 0);

		for (int i = 0; i < materialParent.childCount; i++)
		{
			Destroy(materialParent.GetChild(i).gameObject);
		}

		for (int variantIndex = 0; variantIndex < paintIconsList.Length; variantIndex++)
		{
			UI_BuildsColor _tempButton = Instantiate(buildsColorPrefab, materialParent);

			// The button at index colorInUse - 1 is highlighted: colorInUse 3 highlights button 2,
			// and 0 highlights none.
			bool _isHighlighted = (variantIndex == colorInUse - 1);

			_tempButton.SetInfo(variantIndex, paintIconsList[variantIndex], _isHighlighted);
		}
	}

	public void SetMaterialToUse(int _matIndex, int _variantIndex)
	{
		materialInUse = _matIndex;
		// The variant is remembered for the current category, and materialInUse takes the index
		// that was passed in.
		currVariantIndex[currCategory] = _variantIndex;
		CloseMenu();
		AudioManager2.instance.PlaySound("ChangeHotbarCategory");
	}

	public void SetColorToUse(int _colorIndex)
	{
		colorInUse = _colorIndex;
		colorInUseHidden = _colorIndex;
		CloseMenu();
		AudioManager2.instance.PlaySound("ChangeHotbarCategory");
	}

	public void SetCategory(int _catIndex)
	{
		currCategory = _catIndex;
		UpdateMaterialVariants();

		for (int i = 0; i < materialCategoryParent.childCount; i++)
		{
			bool _isHighlighted = (i == currCategory);
			// Child order is taken to match category order, as UpdateMaterialsButtons builds it.
			materialCategoryParent.GetChild(i).GetComponent<UI_BuildsMaterialCategory>().SetHighlight(_isHighlighted);
		}

		// Switching category reselects that category's remembered variant. For example, category 1
		// with remembered variant 2 sets materialInUse to that entry's materialIndex.
		materialInUse = materialCategories[currCategory].buildsMaterialsList[currVariantIndex[currCategory]].materialIndex;
		AudioManager2.instance.PlaySound("ChangeHotbarCategory");
	}

	public void CloseMenu()
	{
		// With false, ToggleMenu only hides the menu; the lines below restore the cursor, camera,
		// hotbar and interaction, and set inMenu to -1.
		ToggleMenu(false);
		InventoryManager.instance.ShowCurrentBar();
		InteractManager.instance.ToggleInteractGroup(true);
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		FirstPersonController.instance.enableCameraRotation = true;
		PlayerGarden.instance.inMenu = -1;
		InventoryManager.instance.ShowCurrentBar();
		InventoryManager.instance.UpdateHotbarName();
		UI_Tooltip_BuildsMaterials.instance.ToggleState(false);
	}
}

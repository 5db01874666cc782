/*
 * Drives a research menu that lets the player pick a recipe from a grid of slots, preview its cost
 * and materials, and start researching it on the currently open `Build_Research` station.
 * `ToggleMenu(true, station)` must run first: it stores the station, which every other method
 * reads, rebuilds the slot grid with `UpdateResearchMap`, and picks the starting `State`.
 * Selecting a slot calls `SelectItemToResearch`, which fills the preview panel and sets
 * `currRecipeIndex`; `StartResearch` hands that index to the station and closes the menu. `Update`
 * slides up to three panels toward fixed positions chosen by `menuState` and, while crafting,
 * refreshes the timer display every frame.
 */
using PolyLabs;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;
using TelviVel.FirstPersonController;

public class ResearchManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last ResearchManager to wake is the one other
    /// scripts reach through it.
    /// </summary>
    public static ResearchManager instance = null;

    //HideInInspector variables
    [HideInInspector] public Build_Research buildResearch = null;

    public GameObject menuGO = null;
    public Transform craftMenuTrans1 = null;
    public Transform craftMenuTrans2 = null;
    public Transform craftMenuTrans3 = null;

    //SelectIndex
    public UI_ResearchRecipe[] recipeSlotsArray = null;
    public GameObject noRecipesAlertGO = null;

    //Craft Info
    [Header("CraftInfo")]
    public TextMeshProUGUI creditsNeededText = null;
    public Button craftItemButton = null;
    public TextMeshProUGUI craftTittleText = null;
    public Image craftIconImage = null;
    /// <summary>
    /// Recipe index chosen in the preview. It is read by CheckCanResearch, StartResearch and
    /// UpdateMenuWhenBuildFinish, so it must come from SelectItemToResearch before any of them run.
    /// </summary>
    int currRecipeIndex = 0;

    //Preview
    public Image itemSelectedImage = null;
    public TextMeshProUGUI itemNameText = null;
    public TextMeshProUGUI itemTypeText = null;
    public TextMeshProUGUI craftDescText = null;
    public UI_ResearchRecipe researchRecipePrefab = null;
    public Transform craftRecipeParent = null;

    public GameObject crosshairGO = null;

    //Item Crafting
    [Header("CraftingItemInfo")]
    public TextMeshProUGUI craftingItemTimeText = null;
    public Image craftingItemProgressBar = null;
    public Image craftingItemIcon = null;

    /// <summary>
    /// Indexed by an item's buildIndex, not by slot or recipe position; 1 marks a researched
    /// recipe, and UpdateResearchMap treats 0 as locked.
    /// </summary>
    public int[] recipesUnlocked = null;

    public Transform researchPacksParent = null;
    public UI_ResearchPack researchPackPrefab = null;

    public UI_ResearchMaterialNeeded[] researchMaterialNeededs = null;

    public enum State
    {
        MenuPreview,
        MenuOpen,
        MenuItemCrafting,
    }
    /// <summary>
    /// Chooses which panel positions Update eases toward and whether the crafting timer is
    /// refreshed.
    /// </summary>
    public State menuState = State.MenuPreview;


    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SetupResearchSlotsIDs();
    }

    /// <summary>
    /// Treats the slot array as a grid seven slots wide: left and right link to the slots at i-1
    /// and i+1, up and down to i-7 and i+7. Each flag set on a slot adds that neighbour to its
    /// nextRecipes list, which UpdateResearchMap later reads.
    /// </summary>
    void SetupResearchSlotsIDs()
    {
        for (int i = 0; i < recipeSlotsArray.Length; i++)
        {
            recipeSlotsArray[i].slotIndex = i;
            
            //Neibourghs
            if (recipeSlotsArray[i].left == true)
            {
                recipeSlotsArray[i].nextRecipes.Add(recipeSlotsArray[i - 1]);
            }
            if (recipeSlotsArray[i].right == true)
            {
                recipeSlotsArray[i].nextRecipes.Add(recipeSlotsArray[i + 1]);
            }
            if (recipeSlotsArray[i].up == true)
            {
                recipeSlotsArray[i].nextRecipes.Add(recipeSlotsArray[i - 7]);
            }
            if (recipeSlotsArray[i].down == true)
            {
                recipeSlotsArray[i].nextRecipes.Add(recipeSlotsArray[i + 7]);
            }
        }
    }
    private void Update()
    {
        switch(menuState)
        {
            case State.MenuPreview:

                // Lerp with deltaTime*15 moves each panel a fraction of the way every frame, so it
                // eases in rather than moving at a constant speed; at 60 fps about a quarter of
                // the remaining gap closes each frame.
                craftMenuTrans1.localPosition = Vector3.Lerp(craftMenuTrans1.localPosition, new Vector3(0, 0, 0), Time.deltaTime * 15);

                break;
            case State.MenuOpen:

                craftMenuTrans1.localPosition = Vector3.Lerp(craftMenuTrans1.localPosition, new Vector3(-255, 0, 0), Time.deltaTime * 15);
                craftMenuTrans2.localPosition = Vector3.Lerp(craftMenuTrans2.localPosition, new Vector3(353, 0, 0), Time.deltaTime * 15);
                break;
            case State.MenuItemCrafting:

                craftMenuTrans1.localPosition = Vector3.Lerp(craftMenuTrans1.localPosition, new Vector3(-294, 0, 0), Time.deltaTime * 15);
                craftMenuTrans2.localPosition = Vector3.Lerp(craftMenuTrans2.localPosition, new Vector3(300, 0, 0), Time.deltaTime * 15);
                craftMenuTrans3.localPosition = Vector3.Lerp(craftMenuTrans3.localPosition, new Vector3(580, 0, 0), Time.deltaTime * 15);

                // Only called in this state, so the timer and progress bar stop updating once the
                // menu leaves the crafting layout.
                UpdateItemCrafting();

                break;
        }
    }

    /// <summary>
    /// With false this only hides the menu and shows the crosshair; cursor, camera and inventory
    /// are restored by CloseMenu. With true, _buildResearch must be non-null because its name and
    /// icon are read at once.
    /// </summary>
    public void ToggleMenu(bool _state, Build_Research _buildResearch = null)
    {
        menuGO.SetActive(_state);

        crosshairGO.SetActive(!_state);

        if (_state == true)
        {
            AudioManager2.instance.PlaySound("CraftMenu_EnterCraftMenu");

            //Get reference  
            buildResearch = _buildResearch;

            //First Menu
            string _itemName = LocalizationManager.GetTranslation_TermIfNull("Builds/" + buildResearch.buildName, buildResearch.buildName);

            craftTittleText.text = _itemName;

            craftIconImage.sprite = buildResearch.buildIcon;



            craftMenuTrans1.transform.localPosition = new Vector3(0, 0, 0);
            craftMenuTrans2.gameObject.SetActive(false);

            InteractManager.instance.ToggleInteractGroup(false);

            UpdateResearchMap();

            // A station that is already crafting (index not -1) opens straight into the
            // three-panel crafting layout; otherwise only the first panel shows.
            if (buildResearch.currRecipeIndex != -1)
            {
                menuState = State.MenuItemCrafting;

                craftMenuTrans2.gameObject.SetActive(true);
                craftMenuTrans3.gameObject.SetActive(true);

                // Panels start off to the sides so that Update slides them in from there.
                craftMenuTrans1.transform.localPosition = new Vector3(-1000, 0, 0);
                craftMenuTrans2.transform.localPosition = new Vector3(1000, 0, 0);
                craftMenuTrans3.transform.localPosition = new Vector3(1280, 0, 0);
            }
            else
            {
                menuState = State.MenuPreview;
                craftMenuTrans1.transform.localPosition = new Vector3(0, 0, 0);
                craftMenuTrans2.gameObject.SetActive(false);
                craftMenuTrans3.gameObject.SetActive(false);
            }

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            FirstPersonController.instance.enableCameraRotation = false;
            // CloseMenu resets this to -1.
            PlayerGarden.instance.inMenu = 7;
            
            PlayerGardenInventory.instance.ResetItemInHand();
            InventoryManager.instance.HideBars();
        }
    }

    /// <summary>
    /// Works in three passes. First it hides every slot. Then it shows each recipe of the station
    /// in its slot and passes a state of 1 if the recipe is researched, -1 if it is unlocked at
    /// start but not yet researched, and 0 otherwise. Last it shows the alert only if no slot has
    /// its first child visible.
    /// </summary>
    void UpdateResearchMap()
    {
        for (int i = 0; i < recipeSlotsArray.Length; i++)
        {
            recipeSlotsArray[i].slotState = UI_ResearchRecipe.State.Normal;
            recipeSlotsArray[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < buildResearch.craftRecipesList.Length; i++)
        {
            Build_Research.RecipeSlot _recipe = buildResearch.craftRecipesList[i];
            UI_ResearchRecipe _slotRecipe = recipeSlotsArray[_recipe.recipeSlotIndex];
            
            _slotRecipe.gameObject.SetActive(true);

            _slotRecipe.transform.GetChild(0).gameObject.SetActive(true);
            _slotRecipe.transform.GetChild(1).gameObject.SetActive(false);
            
            // The slot's icon and unlocked status always come from the recipe's first variant.
            GardenItemInfo _itemInfo = _recipe.recipesInfo[0];

            _slotRecipe.recipes = _recipe;

            int _researchState = 0;

            if(_recipe.unlockedAtStart == true && recipesUnlocked[_slotRecipe.recipes.recipesInfo[0].buildIndex] == 0)
            {
                _researchState = -1;
            }
            else if (recipesUnlocked[_slotRecipe.recipes.recipesInfo[0].buildIndex] == 1)
            {
                _researchState = 1;
            }

            _slotRecipe.SetupInfo(_itemInfo.buildIcon, _researchState, i, false);
        }

        // Second pass over unresearched recipes only. A recipe whose biome is reachable is set
        // back to state -1, with building off, when an active neighbour is researched, or when it
        // is unlocked at start and has at least one active neighbour. A recipe whose biome is
        // beyond maxBiomeIndex swaps to its second child instead.
        for (int i = 0; i < buildResearch.craftRecipesList.Length; i++)
        {
            Build_Research.RecipeSlot _recipe = buildResearch.craftRecipesList[i];

            bool _unlocked = recipesUnlocked[_recipe.recipesInfo[0].buildIndex] == 1;

            if(_unlocked == false)
            {
                UI_ResearchRecipe _slotRecipe = recipeSlotsArray[_recipe.recipeSlotIndex];
                GardenItemInfo _itemInfo = _recipe.recipesInfo[0];
                Build_Craft _buildingCraftSO = _itemInfo.buildingCraft;
                int _biomeNeeded = _itemInfo.biomeNeededToUnlockBuild;

                if (_biomeNeeded <= IslandsManager.instance.maxBiomeIndex)
                {
                    _slotRecipe.gameObject.SetActive(true);

                    _slotRecipe.transform.GetChild(0).gameObject.SetActive(true);
                    _slotRecipe.transform.GetChild(1).gameObject.SetActive(false);

                    bool _isOneUnlocked = false;

                    for (int a = 0; a < _slotRecipe.nextRecipes.Count; a++)
                    {
                        // Neighbours count only if the first pass activated them, which holds for
                        // any slot holding one of this station's recipes.
                        if (_slotRecipe.nextRecipes[a].gameObject.activeSelf == true)
                        {
                            if (recipesUnlocked[_slotRecipe.nextRecipes[a].recipes.recipesInfo[0].buildIndex] == 1 || _slotRecipe.recipes.unlockedAtStart == true)
                            {
                                _isOneUnlocked = true;
                                break;
                            }
                        }
                    }

                    if (_isOneUnlocked == true)
                    {
                        bool _canBuild = false;
                        int _researchStatePreview = -1;

                        _slotRecipe.SetupInfo(_itemInfo.buildIcon, _researchStatePreview, i, _canBuild);
                    }
                }
                else
                {
                    _slotRecipe.gameObject.SetActive(true);

                    _slotRecipe.transform.GetChild(0).gameObject.SetActive(false);
                    _slotRecipe.transform.GetChild(1).gameObject.SetActive(true);
                }
            }            
        }

        // Starts shown and is hidden at the first slot that is active with its first child
        // visible.
        noRecipesAlertGO.SetActive(true);
        for (int i = 0; i < recipeSlotsArray.Length; i++)
        {
            if(recipeSlotsArray[i].gameObject.activeSelf == true && recipeSlotsArray[i].transform.GetChild(0).gameObject.activeSelf == true)
            {
                print(recipeSlotsArray[i]);
                noRecipesAlertGO.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid after a build completes and drops back to the open layout. The research
    /// button stays visible only when the finished recipe differs from the one currently selected.
    /// </summary>
    public void UpdateMenuWhenBuildFinish(int _currRecipeIndex)
    {
        UpdateResearchMap();

        print(currRecipeIndex + "    " + _currRecipeIndex);

        menuState = State.MenuOpen;
        craftMenuTrans3.gameObject.SetActive(false);

        UpdateResearchButton(currRecipeIndex != _currRecipeIndex);
    }

    void UpdateItemCrafting()
    {
        // An index of -1 means the station is not crafting, so the timer panel is hidden.
        if (buildResearch.currRecipeIndex != -1)
        {
            //Time to craft
            float _timeLeft = buildResearch._timeToCraft;
            // A remaining time that is an even whole number shows no decimals; any other value
            // shows one, e.g. 4 gives "4s", 3 gives "3.0s" and 3.5 gives "3.5s".
            string _timeText = _timeLeft % 2 == 0 ? _timeLeft.ToString("F0") : _timeLeft.ToString("F1");
            craftingItemTimeText.text = _timeText + "s";

            //Time to craft progress bar
            craftingItemProgressBar.fillAmount = (buildResearch.timeToCraft - buildResearch._timeToCraft) / buildResearch.timeToCraft;

            //Craft time icon
            craftingItemIcon.sprite = buildResearch.craftRecipesList[buildResearch.currRecipeIndex].recipesInfo[0].buildIcon;

            craftMenuTrans3.gameObject.SetActive(true);
        }
        else
        {
            craftMenuTrans3.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Cancels on the station first, then hides the timer panel and returns to the two-panel
    /// layout.
    /// </summary>
    public void CancelCraftingItem()
    {
        buildResearch.CancelCraftingItem();
        craftMenuTrans3.gameObject.SetActive(false);

        menuState = State.MenuOpen;
    }

    /// <summary>
    /// _subRecipeIndex only chooses which variant's icon, name and description are shown; the
    /// credit check in CheckCanResearch reads variant 0 of the recipe.
    /// </summary>
    public void SelectItemToResearch(int _recipeIndex, int _subRecipeIndex)
    {
        currRecipeIndex = _recipeIndex;
        GardenItemInfo _itemSelected = buildResearch.craftRecipesList[_recipeIndex].recipesInfo[_subRecipeIndex];

        // On the first selection the second panel is placed off to the right so Update slides it
        // in; later selections only update its contents.
        if (menuState == State.MenuPreview)
        {
            craftMenuTrans2.transform.localPosition = new Vector3(1000, 0, 0);
            craftMenuTrans2.gameObject.SetActive(true);
            menuState = State.MenuOpen;
        }

        //Second Menu
        itemSelectedImage.sprite = _itemSelected.buildIcon;

        string _itemName = LocalizationManager.GetTranslation_TermIfNull("Builds/" + _itemSelected.itemName, _itemSelected.itemName);
        itemNameText.text = _itemName;
        string _itemType = LocalizationManager.GetTranslation_TermIfNull("Items/Recipe", "Recipe");
        itemTypeText.text = _itemType;
        string _itemDesc = LocalizationManager.GetTranslation_TermIfNull("Builds/" + _itemSelected.buildDesc, _itemSelected.buildDesc);
        craftDescText.text = _itemDesc;

        creditsNeededText.text = ShortScale.ParseInt(_itemSelected.creditsToResearch, 3, 10000, true);

        CheckCanResearch();
    }

    /// <summary>
    /// Hides or shows both the button and the credits display, which sits two parents above the
    /// credits text.
    /// </summary>
    public void UpdateResearchButton(bool _state)
    {
        craftItemButton.gameObject.SetActive(_state);

        //value
        creditsNeededText.transform.parent.parent.gameObject.SetActive(_state);
    }

    //PreviewMenu
    public void UpdateResearchPacks(int _recipeIndex)
    {
        //Destroy last ones
        for (int i = 0; i < researchPacksParent.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop runs and every old child is visited.
            Destroy(researchPacksParent.GetChild(i).gameObject);
        }

        if(buildResearch.craftRecipesList[_recipeIndex].recipesInfo.Length >= 2)
        {
            researchPacksParent.parent.gameObject.SetActive(true);

            //Instantite new ones
            for (int i = 0; i < buildResearch.craftRecipesList[_recipeIndex].recipesInfo.Length; i++)
            {
                UI_ResearchPack _researchPack = Instantiate(researchPackPrefab , researchPacksParent);

                _researchPack.SetupInfo(buildResearch.craftRecipesList[_recipeIndex].recipesInfo[i].buildIcon, _recipeIndex, i);
            }
        }
        else
        {
            researchPacksParent.parent.gameObject.SetActive(false);
        }

        //Show next previews items
        for (int i = 0; i < researchMaterialNeededs.Length; i++)
        {
            researchMaterialNeededs[i].gameObject.SetActive(false);
        }

        // One material slot is shown per material of the first variant, so researchMaterialNeededs
        // needs at least as many entries as the longest material list.
        for (int i = 0; i < buildResearch.craftRecipesList[_recipeIndex].recipesInfo[0].itemMaterialList.Length; i++)
        {
            researchMaterialNeededs[i].gameObject.SetActive(true);

            researchMaterialNeededs[i].SetupInfo(buildResearch.craftRecipesList[_recipeIndex].recipesInfo[0].itemMaterialList[i].itemInfo);
        }
    }

    /// <summary>
    /// Enables the button only when the player's credits are at least the first variant's research
    /// cost; equal credits are enough.
    /// </summary>
    void CheckCanResearch()
    {
        if (PlayerGarden.instance.credits < buildResearch.craftRecipesList[currRecipeIndex].recipesInfo[0].creditsToResearch)
        {
            craftItemButton.interactable = false;
        }
        else
        {
            craftItemButton.interactable = true;
        }
    }

    /// <summary>
    /// Any crafting already running on the station is cancelled before the selected recipe is set,
    /// and the menu then closes.
    /// </summary>
    public void StartResearch()
    {
        AudioManager2.instance.PlaySound("CraftMenu_Craft");

        buildResearch.CancelCraftingItem();
        buildResearch.SetItemToCraft(currRecipeIndex, false);

        CloseMenu();
    }
    /// <summary>
    /// Undoes what ToggleMenu(true) set: it restores the bars, interaction, locked cursor and
    /// camera rotation, clears inMenu, hides the tooltip and resets every material slot to Normal.
    /// </summary>
    public void CloseMenu()
    {
        ToggleMenu(false);
        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;

        UI_Tooltip_Item.instance.ToggleState(false);

        ///Reset thins
        for (int i = 0; i < researchMaterialNeededs.Length; i++)
        {
            researchMaterialNeededs[i].slotState = UI_ResearchMaterialNeeded.State.Normal;
        }
    }

    /// <summary>
    /// The argument is a buildIndex, matching the indexing that UpdateResearchMap uses, and the
    /// change appears the next time the grid is rebuilt.
    /// </summary>
    public void AddRecipe(int _recipeIndex)
    {
        recipesUnlocked[_recipeIndex] = 1;
    }
}

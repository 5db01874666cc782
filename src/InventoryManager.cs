/*
 * Keeps the player's item counts and drives the inventory panel, the hotbar, the build menu,
 * pickup popups, the chat log and a mine backpack. Counts live in arrays indexed by item ID; the
 * Add and Remove methods change them and then refresh whichever labels, popups and hotbar slots
 * depend on that item. Update reads input every frame, opens or closes menus by switching on
 * PlayerGarden.instance.inMenu, and eases labels toward target positions that the other methods
 * set. The build menu runs category, then optional sub-category, then recipe list, each step
 * rebuilding its buttons from the buildCategories table. Other scripts reach it through the static
 * instance assigned in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using TelviVel.FirstPersonController;
using PolyLabs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if more than one InventoryManager wakes, the last one to do so is the one
    /// every caller reaches.
    /// </summary>
    public static InventoryManager instance;

    /// <summary>
    /// Hotbar slot components in child order, rebuilt by SetHotbarSlots from the first child of
    /// hotbarGO; hotbarIndex indexes into this list.
    /// </summary>
    public List<UI_HotbarSlot> hotbarSlotsList = new List<UI_HotbarSlot>();

    /// <summary>
    /// Parallel to itemPopupList: the item ID at index k belongs to the popup at index k, so a
    /// second pickup of the same ID updates that popup instead of spawning another. Both lists must
    /// change together, as RemoveFromList does.
    /// </summary>
    private List<int> itemIDPopupList = new List<int>();
    private List<UI_ItemPopup> itemPopupList = new List<UI_ItemPopup>();

    /// <summary>
    /// Owned quantity per item ID, so every ItemInfo.itemID used here must be a valid index. The
    /// Remove methods clamp it at zero, and items flagged onlyCanCraftOnce are held at one.
    /// </summary>
    public int[] itemsInInv;
    /// <summary>
    /// Running total of quantities added through AddItemToInv only; the _ToTotal and _Simple
    /// variants and all removals leave it unchanged.
    /// </summary>
    public int[] itemesPickedInTotal;

    [Space()]
    public GameObject hotbarGO;
    public UI_HotbarSlot selectedHotbarSlot;
    /// <summary>
    /// Zero-based position in hotbarSlotsList of the selected slot; scrolling wraps it, number keys
    /// set it, and UpdateHotbarName pulls it back when the list shrinks below it.
    /// </summary>
    public int hotbarIndex;
    public HorizontalLayoutGroup hotbarHorizontalGroup;

    [Space()]
    public VerticalLayoutGroup chatlogLayoutGroup;
    public VerticalLayoutGroup chatlogLayoutGroup1, chatlogLayoutGroup2;
    public Transform chatlogPopupParent;
    public UI_ChatlogPopup chatlogPopupPrefab;

    public Transform itemPopupParent;
    public UI_ItemPopup itemPopupPrefab;

    public Transform hotbarItemNameTrans;
    /// <summary>
    /// Target local position, 120 units above a slot, computed whenever the hotbar selection or
    /// hovered slot changes.
    /// </summary>
    Vector2 hotbarItemNameTargetPos;
    public TextMeshProUGUI hotbarItemNameText;
    public GameObject hotbarSecondaryActionGO;
    public TextMeshProUGUI hotbarSecondaryActionNameText;
    public Image hotbarSecondaryActionIcon;

    public Transform mouseGOPos;


    [Header("Builds Menu")]
    public Animator buildMenuAnim;
    public GameObject canBuildCrossGO;
    public GameObject buildingsAllGroupGO;
    public Transform buildingsGroupTrans;
    public Transform buildingsSubGroupTrans;
    public Vector2 buildingsSubGroupTargetPos;
    public UI_BuildsCategoryChange buildCatButtonPrefab;
    public UI_BuildsSubCategoryChange buildSubCatButtonPrefab;
    /// <summary>
    /// Indices of the build category and sub-category the menu currently shows; PreviewBuildItem
    /// combines them with a recipe index to find a GardenItemInfo.
    /// </summary>
    int currPreviewBuildCat, currPreviewBuildSubCat;
    /// <summary>
    /// Index of the last recipe previewed in the current list; reset to zero when a sub-category is
    /// selected.
    /// </summary>
    public int currBuildItem;
    /// <summary>
    /// One sub-category of the build menu: its label and icon plus the builds it lists, in display
    /// order.
    /// </summary>
    [System.Serializable]
    public class BuildSubCategory
    {
        public string buildSubCatName;
        public Sprite buildSubCatIcon;
        public GardenItemInfo[] buildsInCategoryList;
    }
    /// <summary>
    /// A top-level build category; with one entry in CategoriesList it opens its builds directly,
    /// with two or more it first shows sub-category buttons.
    /// </summary>
    [System.Serializable]
    public class BuildCategory
    {
        public string buildCatName;
        public Sprite buildCatIcon;
        public BuildSubCategory[] CategoriesList;
    }
    /// <summary>
    /// Table behind the whole build menu; SetupBuildsMenu makes one button per entry, and the
    /// category and sub-category indices passed around the menu index into it.
    /// </summary>
    public BuildCategory[] buildCategories;

    public Transform buildItemNameTrans;
    public Vector2 buildItemNameTargetPos;
    public UI_BuildRecipe buildRecipePrefab;
    public Transform buildsParent;
    public Vector2 buildsParentTargetPos;
    public GridLayoutGroup buildsParentGrid;
    public TextMeshProUGUI buildItemNameText, buildItemDescText;
    public GameObject buildMaterialsGO;
    public Vector2 buildMaterialsTargetPos;
    /// <summary>
    /// Fixed pool of material rows; the preview methods hide all of them.
    /// </summary>
    public UI_BuildMaterial[] buildMaterialsList;

    [Space()]
    public ItemInfo toolItemInfo;
    /// <summary>
    /// Tool index of the selected hotbar item, or -1 when that item is not a tool; always set
    /// together with toolItemInfo.
    /// </summary>
    public int toolIndex;

    public PlayerGardenInventory playerGardenInventory;

    [Header("Inventory")]
    public GameObject invGroupGO;
    public UI_InvSlot invSlotPrefab;
    public Transform invSlotsParent;
    public Transform invPanelGroup;

    public ItemInfo pressedHotbarSlot;
    public Transform hotbarParent, hotbarSlotMovingParent;
    /// <summary>
    /// Slot whose item SwapHotbarItems exchanges with mouseInHotbarSlot; it is cleared at the end
    /// of every swap attempt.
    /// </summary>
    public UI_HotbarSlot hotbarSlotHeld;
    /// <summary>
    /// Slot under the pointer, set by ChangeMouseInHotbarSlot and cleared by HideMouseInHotbarSlot;
    /// while the inventory is open Update eases the name label toward it.
    /// </summary>
    public UI_HotbarSlot mouseInHotbarSlot;
    UI_InvSlot selectedInvSlot;

    [HideInInspector]
    public bool inInv;
    [HideInInspector]
    public int currSortIndex;
    public UI_InvCategoryChange[] invCategoryChangeList;


    public GameObject selectedItemGO;
    public Image selectedItemImage;
    /// <summary>
    /// selectedItemInfo backs the Eat and Equip buttons, hoveredItemInfo backs right-click
    /// equipping; SetSelectedItemInfo_Off clears both.
    /// </summary>
    ItemInfo selectedItemInfo, hoveredItemInfo;
    public TextMeshProUGUI selectedItemNameText;
    public TextMeshProUGUI selectedItemDescText;
    public TextMeshProUGUI selectedItemTypeText;
    public TextMeshProUGUI selectedItemQuantityText;
    public Transform invCatNameTrans;
    public TextMeshProUGUI invCatNameText;
    public HorizontalLayoutGroup horizontalLayoutGroup;

    public GameObject actionButton_Eat;
    public GameObject actionButton_Equip;
    public TextMeshProUGUI actionButton_EquipText;

    public GameObject newImportantItemParticlesGO;

    public GameObject crosshairGO;
    public GameObject backpackMenuGO;
    public UI_InvSlotBackpack invSlotBackpack;
    public Transform invSlotsBackpackParent;

    [Header("INVENTORY IN MINES")]
    public int maxSlotsInBackpack = 10;
    /// <summary>
    /// Item ID to quantity carried in the mine backpack, kept apart from itemsInInv.
    /// </summary>
    public Dictionary<int, int> itemsInBackpack = new Dictionary<int, int>();
    
    void Awake()
    {
        instance = this;
    }

    void Start()
    {

        // Category buttons are built before the first hotbar label refresh.
        SetupBuildsMenu();
        UpdateHotbarName();
    }

    void SetupBuildsMenu()
    {
        // Destroy only takes effect at the end of the frame, so childCount and GetChild(i) stay
        // stable while this loop runs.
        for (int i = 0; i < buildingsGroupTrans.childCount; i++)
        {
            Destroy(buildingsGroupTrans.GetChild(i).gameObject);
        }

        for (int i = 0; i < buildCategories.Length; i++)
        {
            // Each button receives its index into buildCategories, the same index the category
            // preview and select methods below take.
            Instantiate(buildCatButtonPrefab, buildingsGroupTrans).SetupBuildGroup(i, buildCategories[i].buildCatIcon);
        }
    }

    void Update()
    {
        // Turning the layout group off and on every frame makes it recompute slot positions, so
        // slots added or swapped this frame are laid out at once.
        hotbarHorizontalGroup.enabled = false;
        hotbarHorizontalGroup.enabled = true;
        // The inventory key is ignored when the same frame also reports the "No Snap Build" key
        // down.
        if (CharacterInput.instance.GetKeyState_Down("Inventory") && !CharacterInput.instance.GetKeyState_Down("No Snap Build"))
        {
            //Close / Open Menu
            if (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 1)
            {
                // With no menu open (-1) or the inventory open (1), the key toggles the inventory.
                // This return leaves Update for the frame while the backpack indicator is
                // inactive, skipping the build-menu and hotbar handling below as well.
                if (!InvAlertNewItem.instance.backpackGO.activeInHierarchy)
                {
                    return;
                }
                inInv = !inInv;
                invGroupGO.SetActive(inInv);

                if (inInv)
                {
                    OpenMenu();
                }
                else
                {
                    // Closing through the key also resets player movement through the controller,
                    // which CloseMenu alone does not do.
                    CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
            }
            else if (PlayerGarden.instance.inMenu == 2)
            {
                // Each remaining code belongs to the menu whose CloseMenu its branch calls, so the
                // inventory key closes whichever menu is open instead of opening the inventory.
                CraftManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 3)
            {
                //Close menu
                CraftManager.instance.CloseMenu();
                // From the build menu (3) the key swaps straight to the inventory: the build menu
                // sets inMenu to -1 and OpenMenu then sets it to 1.
                CloseBuildMenu();
                //Open menu
                inInv = true;
                invGroupGO.SetActive(inInv);
                if (inInv)
                {
                    SetSelectedItemInfo_Off();
                    OpenMenu();
                    UpdateInv();
                }
            }
            else if (PlayerGarden.instance.inMenu == 4)
            {
                UI_CreditShopManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 5)
            {
                UI_BedManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 6)
            {
                UI_MarketManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 7)
            {
                ResearchManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 9)
            {
                UI_ChestManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 10)
            {
                UI_PetManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 11)
            {
                UI_NotesManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 12)
            {
                // Code 12 cancels a mine journey rather than closing a panel, and leaves movement
                // untouched.
                MineManager.instance.CancelTravel();
            }
            else if (PlayerGarden.instance.inMenu == 14)
            {
                BuildsMaterialManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 15)
            {
                TeleportPlatformManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 16)
            {
                DayNightCycle.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 17)
            {
                UI_SplittingMenu.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
            else if (PlayerGarden.instance.inMenu == 19)
            {
                UI_MeteoriteFinderManager.instance.CloseMenu();
                FirstPersonController.instance.ResetMovementWhenCloseUI();
            }
        }

        //Close / Open Menu - BuildsMenu
        if (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 3)
        {
            // Build key handling runs only with no menu or the build menu open, so the key toggles
            // between those two states.
            if (CharacterInput.instance.GetKeyState_Down("Build Menu"))
            {

                // Inside a cave the build menu stays shut unless an upgrade is owned; the return
                // ends Update for this frame.
                if (CaveManager.instance.inCave && !UpgradesData.instance.GetUpgrade_Bool(26))
                {
                    AudioManager2.instance.PlaySound("Cancel");
                    return;
                }

                //Open menu
                if (PlayerGarden.instance.inMenu == -1)
                {
                    // Opening also requires the build indicator to be active in the hierarchy.
                    if (!InvAlertNewItem.instance.buildsGO.activeInHierarchy)
                    {
                        return;
                    }
                    AudioManager2.instance.PlaySound("BuildMenu_Open");
                    // Recipe lists and sub-category buttons start hidden; only the category
                    // buttons show until a category is picked.
                    buildMenuAnim.SetBool("On", true);
                    buildsParent.gameObject.SetActive(false);
                    buildingsSubGroupTrans.gameObject.SetActive(false);
                    PlayerGarden.instance.inMenu = 3;
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;

                    // The name label is first placed 80 units above the last previewed category
                    // button; PreviewBuildCategory(0) then reparents it under the first button.
                    Vector2 v2 = new Vector3(buildingsGroupTrans.GetChild(currPreviewBuildCat).localPosition.x, buildingsGroupTrans.GetChild(currPreviewBuildCat).localPosition.y + 80);
                    buildItemNameTrans.transform.localPosition = v2;
                    PreviewBuildCategory(0);
                    // Clears whatever the inventory and crop placement hold in hand before the
                    // menu takes input.
                    playerGardenInventory.ResetItemInHand();
                    PlayerPlaceCrop.instance.ResetItemInHand();
                    UI_ExtraBuildsPanelsManager.instance.ToggleOff_AllUIs();

                    HideBars();
                }
                else
                {
                    // Closing restores the hotbar and crosshair that HideBars switched off and
                    // re-enables the outline on the current interactable.
                    AudioManager2.instance.PlaySound("BuildMenu_Close");
                    //Close menu
                    CloseBuildMenu();
                    UpdateHotbarName();
                    ShowCurrentBar();
                    if(InteractManager.instance.interactable != null)
                    {
                        InteractManager.instance.interactable.ToggleOutline(true);
                    }
                }
            }

            // While something is in hand in this state, right click resets its hand particles and
            // plays a deselect sound.
            if (PlayerGardenInventory.instance.itemInHand != null)
            {
                if (Input.GetButtonDown("Right Click"))
                {
                    playerGardenInventory.ResetItemInHandParticles();
                    AudioManager2.instance.PlaySound("BuildMenu_DeselectBuildItem");
                }
            }

            // Each frame these move Time.deltaTime * 15 of the remaining distance toward their
            // targets; at 60 fps that is a quarter of the gap per frame.
            buildingsSubGroupTrans.localPosition = Vector3.Lerp(buildingsSubGroupTrans.localPosition, buildingsSubGroupTargetPos, Time.deltaTime * 15f);
            buildMaterialsGO.transform.localPosition = Vector3.Lerp(buildMaterialsGO.transform.localPosition, buildMaterialsTargetPos, Time.deltaTime * 15f);
            buildItemNameTrans.localPosition = Vector3.Lerp(buildItemNameTrans.localPosition, buildItemNameTargetPos, Time.deltaTime * 15f);


            // Scrolling needs at least two slots. The return leaves Update whenever a menu is open
            // or the hotbar is hidden, which also skips the number keys and the inventory label
            // movement below.
            if(hotbarSlotsList.Count >= 2)
            {
                if (PlayerGarden.instance.inMenu != -1 || !hotbarGO.activeSelf)
                {
                    return;
                }
                // Scrolling down moves right and wraps: with 5 slots, index 4 goes to 0; scrolling
                // up from 0 goes to the last slot.
                if(Input.GetAxis("Mouse ScrollWheel") < 0f)
                {
                    hotbarIndex++;
                    if (hotbarIndex >= hotbarSlotsList.Count)
                    {
                        hotbarIndex = 0;
                    }
                    UpdateChangeHotbarItem();
                    playerGardenInventory.ResetItemInHand();
                    UpdateHotbarName();
                }
                else if(Input.GetAxis("Mouse ScrollWheel") > 0f)
                {
                    hotbarIndex--;
                    if (hotbarIndex < 0)
                    {
                        hotbarIndex = hotbarSlotsList.Count - 1;
                    }
                    UpdateChangeHotbarItem();
                    playerGardenInventory.ResetItemInHand();
                    UpdateHotbarName();
                }
            }

            if(hotbarSlotsList.Count >= 1)
            {
                if (hotbarSlotsList[hotbarIndex] != null)
                {
                    // The hotbar name label eases toward 100 units above the selected slot.
                    Vector2 v2 = new Vector3(hotbarSlotsList[hotbarIndex].transform.localPosition.x, hotbarSlotsList[hotbarIndex].transform.localPosition.y + 100);
                    hotbarItemNameTrans.transform.localPosition = Vector3.Lerp(hotbarItemNameTrans.transform.localPosition, v2, Time.deltaTime * 15f);
                }

                // Slot 1 to Slot 9 pick slots 1 to 9 and Slot 0 picks the tenth, as
                // ChangeSlotByKeyboard takes one-based numbers.
                if(CharacterInput.instance.GetKeyState_Down("Slot 1"))
                {
                    ChangeSlotByKeyboard(1);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 2"))
                {
                    ChangeSlotByKeyboard(2);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 3"))
                {
                    ChangeSlotByKeyboard(3);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 4"))
                {
                    ChangeSlotByKeyboard(4);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 5"))
                {
                    ChangeSlotByKeyboard(5);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 6"))
                {
                    ChangeSlotByKeyboard(6);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 7"))
                {
                    ChangeSlotByKeyboard(7);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 8"))
                {
                    ChangeSlotByKeyboard(8);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 9"))
                {
                    ChangeSlotByKeyboard(9);
                }
                else if (CharacterInput.instance.GetKeyState_Down("Slot 0"))
                {
                    ChangeSlotByKeyboard(10);
                }
            }
        }

        if(inInv)
        {
            // While the inventory is open the category name label eases to 180 units above the
            // selected category button, and the hotbar name label follows the hovered slot.
            Vector2 v2 = new Vector3(invCategoryChangeList[currSortIndex].transform.localPosition.x, invCategoryChangeList[currSortIndex].transform.localPosition.y + 180);
            invCatNameTrans.transform.localPosition = Vector3.Lerp(invCatNameTrans.transform.localPosition, v2, Time.deltaTime * 15f);

            if(mouseInHotbarSlot != null)
            {
                Vector2 v2A = new Vector3(mouseInHotbarSlot.transform.localPosition.x, mouseInHotbarSlot.transform.localPosition.y + 100);
                hotbarItemNameTrans.transform.localPosition = Vector3.Lerp(hotbarItemNameTrans.transform.localPosition, v2A, Time.deltaTime * 15f);
            }
        }
    }

    /// <summary>
    /// Takes a one-based slot number; numbers above the slot count are ignored, so with 4 slots
    /// Slot 6 does nothing.
    /// </summary>
    public void ChangeSlotByKeyboard(int _index)
    {
        if(hotbarSlotsList.Count >= _index)
        {
            hotbarIndex = _index - 1;
            playerGardenInventory.ResetItemInHand();
            UpdateChangeHotbarItem();
            UpdateHotbarName();
        }
    }

    /// <summary>
    /// Takes a zero-based index and does not check it against the slot count.
    /// </summary>
    public void ChangeSlotByCode(int _index)
    {
        hotbarIndex = _index;
        playerGardenInventory.ResetItemInHand();
        UpdateChangeHotbarItem();
        UpdateHotbarName();
    }

    /// <summary>
    /// Returns to gameplay state: hides every build panel and the build tooltip, sets inMenu to -1
    /// and locks and hides the cursor. The hotbar is restored by the caller.
    /// </summary>
    public void CloseBuildMenu()
    {
        buildItemNameTrans.gameObject.SetActive(false);
        buildMaterialsGO.SetActive(false);
        buildsParent.gameObject.SetActive(false);
        buildingsSubGroupTrans.gameObject.SetActive(false);
        buildMenuAnim.SetBool("On", false);
        UI_Tooltip_Builds.instance.ToggleState(false);
        PlayerGarden.instance.inMenu = -1;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    /// <summary>
    /// Refreshes the tool fields from the slot at hotbarIndex and plays the change sound.
    /// </summary>
    public void UpdateChangeHotbarItem()
    {
        SetToolInHand();
        AudioManager2.instance.PlaySound("ChangeHotbarItem");
    }
    /// <summary>
    /// Full hotbar refresh after the set of items it shows changes: drop the hand item, recompute
    /// tool fields, rebuild hotbarSlotsList and relabel. SetToolInHand reads the hierarchy
    /// directly, so it does not depend on the list rebuilt after it.
    /// </summary>
    public void UpdateChangeInventoryMode()
    {
        playerGardenInventory.ResetItemInHand();
        SetToolInHand();
        AudioManager2.instance.PlaySound("ChangeHotbarCategory");
        InteractManager.instance.ResetPropNameInfo();
        SetHotbarSlots();
        UpdateHotbarName();
    }

    /// <summary>
    /// Hides crosshair and build buttons, frees the cursor, stops camera rotation, sets inMenu to
    /// 1, then picks the first non-empty category and rebuilds the category buttons and slots.
    /// </summary>
    void OpenMenu()
    {
        // Default panel position; inside a mine it shifts left to make room for the backpack
        // panel.
        invPanelGroup.localPosition = new Vector3(0, 204f, 0);
        SetSelectedItemInfo_Off();
        crosshairGO.SetActive(false);
        SetFirstSortIndex();
        InvAlertNewItem.instance.ToggleBackpackState(true);
        buildingsAllGroupGO.SetActive(false);
        AudioManager2.instance.PlaySound("Inv_Open");
        InteractManager.instance.ToggleInteractGroup(false);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        FirstPersonController.instance.enableCameraRotation = false;
        PlayerGarden.instance.inMenu = 1;
        playerGardenInventory.ResetItemInHand();
        UpdateInvCategories();
        UpdateInv();

        if(MineManager.instance.inMine)
        {
            invPanelGroup.localPosition = new Vector3(-227f, 204f, 0);
            UpdateBackpackPanel();
            backpackMenuGO.SetActive(true);
        }

        // Achievements are checked each time the panel opens, against counts in itemsInInv.
        CheckACH_Gems();
    }

    /// <summary>
    /// Unlocks one achievement when four specific item IDs are all owned and another when one
    /// item's count reaches a threshold; the numbers are indices into itemsInInv.
    /// </summary>
    void CheckACH_Gems()
    {
        if(HaveItemInInv(47) && HaveItemInInv(49) && HaveItemInInv(50) && HaveItemInInv(48))
        {
            SteamIntegration.instance.UnlockAchievement("Gem collector", 67);
        }
        if(itemsInInv[5] >= 1111)
        {
            SteamIntegration.instance.UnlockAchievement("Carla", 89);
        }
    }

    /// <summary>
    /// Reverses OpenMenu, also hiding the item tooltip and description panel, setting inMenu back
    /// to -1 and refreshing the hotbar label.
    /// </summary>
    public void CloseMenu()
    {
        inInv = false;
        crosshairGO.SetActive(true);
        InvAlertNewItem.instance.ToggleBackpackState(false);
        buildingsAllGroupGO.SetActive(true);
        invGroupGO.SetActive(inInv);
        AudioManager2.instance.PlaySound("Inv_Close");
        ShowCurrentBar();

        InteractManager.instance.ToggleInteractGroup(true);

        selectedItemDescText.transform.parent.gameObject.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
        UI_Tooltip_Item.instance.ToggleState(false);


        // Stored controller movement whose magnitude reached 40 is cleared so the player resumes
        // at rest.
        if(PlayerGarden.instance.controller.movement.magnitude >= 40)
        {
            PlayerGarden.instance.controller.movement = Vector3.zero;
        }

        // Leaving the inventory with a tool selected sets a task through TasksManager.
        if(selectedItemInfo != null)
        {
            if (selectedItemInfo.isTool)
            {
                TasksManager.instance.SetTask(3, 4f);
            }
        }
        UpdateHotbarName();

        if(MineManager.instance.inMine)
        {
            backpackMenuGO.SetActive(false);
        }
    }

    /// <summary>
    /// Same preparation as OpenMenu for use beside a chest, with the panel shifted left, but it
    /// does not change inMenu, show the backpack panel or check achievements.
    /// </summary>
    public void OpenMenuFromChest()
    {
        invPanelGroup.localPosition = new Vector3(-227f, 204f, 0);
        SetSelectedItemInfo_Off();
        crosshairGO.SetActive(false);
        SetFirstSortIndex();
        InvAlertNewItem.instance.ToggleBackpackState(true);
        buildingsAllGroupGO.SetActive(false);
        AudioManager2.instance.PlaySound("Inv_Open");
        InteractManager.instance.ToggleInteractGroup(false);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        FirstPersonController.instance.enableCameraRotation = false;
        playerGardenInventory.ResetItemInHand();
        UpdateInvCategories();
        UpdateInv();
    }

    /// <summary>
    /// Rebuilds the slot grid for currSortIndex: one slot per entry of that category whose count is
    /// at least one, in ItemList's order.
    /// </summary>
    public void UpdateInv()
    {
        ItemInfo[] itemSlots;

        for (int i = 0; i < invSlotsParent.childCount; i++)
        {
            // Destroy is deferred, so old slots remain children until the frame ends; code reading
            // invSlotsParent right after this call still sees them, which is why the first-item
            // selection waits a frame.
            Destroy(invSlotsParent.GetChild(i).gameObject);
        }

        itemSlots = ItemList.instance.itemsTypes[currSortIndex].itemsList;
        UI_InvSlot invSlot;
        for (int i = 0; i < itemSlots.Length; i++)
        {
            if (itemsInInv[itemSlots[i].itemID] >= 1)
            {
                invSlot = Instantiate(invSlotPrefab, invSlotsParent);
                // The sort value is the item's position in the full category list, not the number
                // of slots created, so unowned items leave gaps.
                invSlot.initialSortZ = i;
                // Tells the slot whether the item already sits in the toolbar.
                bool thereIsItemInHotbar = ToolsManager.instance.ThereIsItemInToolbar(itemSlots[i]);
                invSlot.SetupInfo(itemSlots[i], thereIsItemInHotbar);
            }
        }

        // Hotbar highlights are cleared and the hotbar name label hidden while the panel lists
        // items.
        for (int i = 0; i < hotbarSlotsList.Count; i++)
        {
            hotbarSlotsList[i].ChangeState_Normal();
        }

        hotbarItemNameTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Records the chosen item, fills the tooltip with its owned count, and labels the equip button
    /// Unequip when ToolsManager already holds it as an extra item, Equip otherwise.
    /// </summary>
    public void SetSelectedItemInfo_On(ItemInfo _itemInfo, UI_InvSlot invSlot = null)
    {
        selectedItemInfo = _itemInfo;

        UI_Tooltip_Item.instance.SetInfo(_itemInfo, itemsInInv[_itemInfo.itemID], true);
        if(!ToolsManager.instance.extraItemsInHand.Contains(_itemInfo))
        {
            string equipTerm = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Equip", "Equip");
            actionButton_EquipText.text = equipTerm;
        }
        else
        {
            string unEquipTerm = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Unequip", "Unequip");
            actionButton_EquipText.text = unEquipTerm;
        }
    }

    /// <summary>
    /// Tooltip only: the selection and equip button stay as they are, and the last argument is
    /// false instead of true.
    /// </summary>
    public void SetSelectedCraftItemInfo_On(ItemInfo _itemInfo)
    {
        UI_Tooltip_Item.instance.SetInfo(_itemInfo, itemsInInv[_itemInfo.itemID], false);
    }

    /// <summary>
    /// Sets the equip label from selectedItemInfo's current state; when the item is no longer held
    /// its onHotbarDeselectEvent also fires. selectedItemInfo may be null here.
    /// </summary>
    public void UpdateActionButtonText_Equip()
    {
        if (!ToolsManager.instance.extraItemsInHand.Contains(selectedItemInfo))
        {
            string equipTerm = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Equip", "Equip");
            actionButton_EquipText.text = equipTerm;
            if (selectedItemInfo != null)
            {
                selectedItemInfo.onHotbarDeselectEvent.Invoke();
            }
        }
        else
        {
            string unEquipTerm = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Unequip", "Unequip");
            actionButton_EquipText.text = unEquipTerm;
        }
    }

    /// <summary>
    /// Clears both the selected and hovered item and hides the selected-item panel.
    /// </summary>
    public void SetSelectedItemInfo_Off()
    {
        selectedItemInfo = null;
        hoveredItemInfo = null;
        selectedItemGO.SetActive(false);
    }

    /// <summary>
    /// Counts only: subtracts and clamps at zero without touching UI, hotbar or equip state.
    /// Example: 3 minus 5 stores 0.
    /// </summary>
    public void RemoveItemFromInv_NoUpdate(ItemInfo _itemInfo, int _quantity = 1)
    {
        itemsInInv[_itemInfo.itemID] -= _quantity;
        if (itemsInInv[_itemInfo.itemID] <= 0)
        {
            itemsInInv[_itemInfo.itemID] = 0;
        }
    }

    /// <summary>
    /// Subtracts and clamps at zero. When the count reaches zero and removeHotbarIfZero is true,
    /// the hotbar index returns to 0, the selection is cleared and UpdateEquipItem refreshes equip
    /// state and, over the next frames, the hotbar; otherwise the quantity text shows the new
    /// count, such as x7.
    /// </summary>
    public void RemoveItemFromInv(ItemInfo _itemInfo, int _quantity = 1, bool removeHotbarIfZero = true)
    {
        itemsInInv[_itemInfo.itemID] -= _quantity;
        if (itemsInInv[_itemInfo.itemID] <= 0)
        {
            itemsInInv[_itemInfo.itemID] = 0;
        }
        if(itemsInInv[_itemInfo.itemID] == 0 & removeHotbarIfZero)
        {
            hotbarIndex = 0;
            SetSelectedItemInfo_Off();
            if(selectedItemInfo != null)
            {
                UpdateInv();
            }
            UpdateEquipItem(_itemInfo);
        }
        else
        {
            selectedItemQuantityText.text = "x" + itemsInInv[_itemInfo.itemID].ToString();
        }
        // The hotbar label is refreshed in both cases so its bracketed count stays current.
        UpdateItemNameQuantity();
    }

    /// <summary>
    /// Removes exactly one unit with the same clamping; reaching zero resets the hotbar index and
    /// clears the selection, but this path does not call UpdateEquipItem. AddItemToInv uses it to
    /// consume a lower-tier item.
    /// </summary>
    public void RemoveItemFromInv_Simple(ItemInfo _itemInfo)
    {
        itemsInInv[_itemInfo.itemID] --;
        if (itemsInInv[_itemInfo.itemID] <= 0)
        {
            itemsInInv[_itemInfo.itemID] = 0;
        }
        if (itemsInInv[_itemInfo.itemID] == 0)
        {
            hotbarIndex = 0;
            SetSelectedItemInfo_Off();
            if(selectedItemInfo != null)
            {
                UpdateInv();
            }
        }
        else
        {
            selectedItemQuantityText.text = "x" + itemsInInv[_itemInfo.itemID].ToString();
        }

        UpdateItemNameQuantity();
    }

    /// <summary>
    /// Needs a selected item; the eating itself is done by ItemInfo.
    /// </summary>
    public void ActionButton_Eat()
    {
        selectedItemInfo.Eat();
    }

    /// <summary>
    /// Equips the selected item, refreshes equip state and the tooltip button, and for tools
    /// unlocks an achievement and finishes a task.
    /// </summary>
    public void ActionButton_Equip()
    {
        AudioManager2.instance.PlaySound("Inv_EquipItem");

        selectedItemInfo.EquipToHand();
        UpdateEquipItem(selectedItemInfo);
        UI_Tooltip_Item.instance.UpdateActionButton(true);
        if (selectedItemInfo.isTool)
        {
            SteamIntegration.instance.UnlockAchievement("Better than fists", 10);
            TasksManager.instance.FinishTask(2, -1, 1f);
        }
    }

    public void SetHoveredItem(ItemInfo _hoveredItemInfo)
    {
        hoveredItemInfo = _hoveredItemInfo;
    }

    /// <summary>
    /// Same flow as ActionButton_Equip, applied to the item last passed to SetHoveredItem.
    /// </summary>
    public void EquipItemFromRightClick()
    {
        AudioManager2.instance.PlaySound("Inv_EquipItem");
        hoveredItemInfo.EquipToHand();
        UpdateEquipItem(hoveredItemInfo);
        UI_Tooltip_Item.instance.UpdateActionButton(true);
        if (hoveredItemInfo.isTool)
        {
            SteamIntegration.instance.UnlockAchievement("Better than fists", 10);
            TasksManager.instance.FinishTask(2, -1, 1f);
        }
    }


    /// <summary>
    /// Equip path for other scripts: skipped when none is owned or the item is already in the
    /// toolbar, and it plays no sound and updates no tooltip.
    /// </summary>
    public void EquipItemFromScript(ItemInfo _itemInfo)
    {
        if(itemsInInv[_itemInfo.itemID] == 0)
        {
            return;
        }
        if(ToolsManager.instance.ThereIsItemInToolbar(_itemInfo))
        {
            return;
        }

        _itemInfo.EquipToHand();
        UpdateEquipItem(_itemInfo);
    }

    /// <summary>
    /// Tells ToolsManager about the change, updates the equip label, then starts, by name, the
    /// coroutine that rebuilds hotbar slots, label and tool over the next frames.
    /// </summary>
    void UpdateEquipItem(ItemInfo _itemInfo)
    {
        ToolsManager.instance.CheckItemFromHand(_itemInfo);
        UpdateActionButtonText_Equip();
        StartCoroutine("UpdateEquiItemDelay");
    }

    /// <summary>
    /// Goes through EquipToHand like the equip paths, then refreshes slot images only when the open
    /// inventory shows this item's category, since only then is its slot among the children.
    /// </summary>
    public void UnequipItem(ItemInfo _itemInfo)
    {
        AudioManager2.instance.PlaySound("Inv_EquipItem");
        _itemInfo.EquipToHand();
        UpdateEquipItem(_itemInfo);
        if (currSortIndex == _itemInfo.itemTypeIndex)
        {
            for (int i = 0; i < invSlotsParent.childCount; i++)
            {
                UI_InvSlot invSlot = invSlotsParent.GetChild(i).GetComponent<UI_InvSlot>();
                
                if(invSlot.itemInfo == _itemInfo)
                {
                    invSlot.UpdateHotbarSlotImage();
                }
            }
        }
        // For tools it also resets the hand tool in InteractManager by toolIndex.
        if (_itemInfo.isTool)
        {
            SteamIntegration.instance.UnlockAchievement("Better than fists", 10);
            TasksManager.instance.FinishTask(2, -1, 1f);
            InteractManager.instance.ResetHandTool(_itemInfo.toolIndex);
        }
    }

    /// <summary>
    /// Spreads three refreshes over successive frames in a fixed order: hotbarSlotsList must be
    /// rebuilt before UpdateHotbarName clamps hotbarIndex to it, and SetToolInHand then reads the
    /// slot at the clamped index.
    /// </summary>
    IEnumerator UpdateEquiItemDelay()
    {
        yield return null;
        SetHotbarSlots();
        yield return null;
        UpdateHotbarName();
        yield return null;
        SetToolInHand();
    }

    /// <summary>
    /// Chooses the first category, in invCategoryChangeList order, holding any owned item, falling
    /// back to 0 when the inventory is empty. Example: categories 0 and 1 empty and category 2
    /// holding one item gives currSortIndex 2.
    /// </summary>
    public void SetFirstSortIndex()
    {

        //Set first category with item
        int _index = 0;
        bool found = false;
        for (int i = 0; i < invCategoryChangeList.Length; i++)
        {
            ItemInfo[] itemSlots;
            itemSlots = ItemList.instance.itemsTypes[i].itemsList;
            for (int j = 0; j < itemSlots.Length; j++)
            {
                if (itemsInInv[itemSlots[j].itemID] >= 1)
                {
                    found = true;
                    _index = i;
                    break;
                }
            }
            if (found)
            {
                break;
            }
        }
        currSortIndex = _index;



        // Marks only the chosen button Selected, clears its new-item alert and the global alert,
        // and shows the localized category name.
        for (int i = 0; i < invCategoryChangeList.Length; i++)
        {
            invCategoryChangeList[i].slotState = UI_InvCategoryChange.State.Normal;
        }

        string name = ItemList.instance.itemsTypes[currSortIndex].itemTypeName;
        string localized = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/" + name, name);
        invCatNameText.text = localized;
        invCategoryChangeList[currSortIndex].slotState = UI_InvCategoryChange.State.Selected;
        invCategoryChangeList[currSortIndex].ToggleNewItemAlert(false);
        InvAlertNewItem.instance.ToggleAlert(false);
        selectedItemDescText.transform.parent.gameObject.SetActive(false);
        UpdateInv();
        // Selecting the first slot waits a frame for the slots destroyed in UpdateInv to leave the
        // hierarchy.
        StartCoroutine("SelectFirstItemWhenChangeCat2");
    }

    /// <summary>
    /// After one frame child 0 is the first newly created slot; with no slots the category name
    /// label is hidden instead.
    /// </summary>
    IEnumerator SelectFirstItemWhenChangeCat2()
    {
        yield return null;

        if (invSlotsParent.childCount >= 1)
        {
            invCatNameTrans.gameObject.SetActive(true);
            ItemInfo _itemInfo = invSlotsParent.GetChild(0).GetComponent<UI_InvSlot>().itemInfo;
            SetSelectedItemInfo_On(_itemInfo);
        }
        else
        {
            invCatNameTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Category button handler: same steps as SetFirstSortIndex for a given index, plus a sound,
    /// but without selecting the first item.
    /// </summary>
    public void SetSortIndex(int _index)
    {
        AudioManager2.instance.PlaySound("Inv_ChangeCategory");
        currSortIndex = _index;
        for (int i = 0; i < invCategoryChangeList.Length; i++)
        {
            invCategoryChangeList[i].slotState = UI_InvCategoryChange.State.Normal;
        }
        string name = ItemList.instance.itemsTypes[currSortIndex].itemTypeName;
        string localized = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/" + name, name);
        invCatNameText.text = localized;
        invCategoryChangeList[currSortIndex].slotState = UI_InvCategoryChange.State.Selected;
        invCategoryChangeList[currSortIndex].ToggleNewItemAlert(false);
        InvAlertNewItem.instance.ToggleAlert(false);
        selectedItemDescText.transform.parent.gameObject.SetActive(false);
        UpdateInv();
    }

    IEnumerator SelectFirstItemWhenChangeCat()
    {
        yield return null;
        ItemInfo _itemInfo = invSlotsParent.GetChild(0).GetComponent<UI_InvSlot>().itemInfo;
        SetSelectedItemInfo_On(_itemInfo);

    }
    /// <summary>
    /// Shows a category button only when its category holds at least one owned item; the scan stops
    /// at the first match.
    /// </summary>
    public void UpdateInvCategories()
    {
        for (int i = 0; i < invCategoryChangeList.Length; i++)
        {
            bool potion = false;
            ItemInfo[] itemSlots;
            itemSlots = ItemList.instance.itemsTypes[i].itemsList;
            for (int j = 0; j < itemSlots.Length; j++)
            {
                if (itemsInInv[itemSlots[j].itemID] >= 1)
                {
                    invCategoryChangeList[i].gameObject.SetActive(true);
                    potion = true;
                    break;
                }
            }
            if (!potion)
            {
                invCategoryChangeList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True as soon as any item ID has a positive count; false for an inventory with every count at
    /// zero.
    /// </summary>
    public bool CheckIfWeHaveItemsInInv()
    {
        bool _value = false;
        for (int i = 0; i < itemsInInv.Length; i++)
        {
            if (itemsInInv[i] >= 1)
            {
                _value = true;
                break;
            }
        }
        return _value;
    }

    /// <summary>
    /// Reads the UI_Tool at hotbarIndex under the hotbar's first child and stores its tool data, or
    /// null and -1 for a non-tool or empty slot. With no children at all the previous values are
    /// kept.
    /// </summary>
    void SetToolInHand()
    {
        if(hotbarGO.transform.GetChild(0).childCount >= 1)
        {
            ItemInfo _itemInfo = hotbarGO.transform.GetChild(0).GetChild(hotbarIndex).GetComponent<UI_Tool>().itemInfo;
            if (_itemInfo != null && _itemInfo.isTool)
            {
                toolItemInfo = _itemInfo;
                toolIndex = _itemInfo.toolIndex;
            }
            else
            {
                toolItemInfo = null;
                toolIndex = -1;
            }
        }
    }

    /// <summary>
    /// Sets the same empty state SetToolInHand uses for a non-tool slot.
    /// </summary>
    void ResetToolInHand()
    {
        toolItemInfo = null;
        toolIndex = -1;
    }

    /// <summary>
    /// Rebuilds hotbarSlotsList from the current children of the hotbar's first child, so list
    /// indices match the hierarchy after its contents change.
    /// </summary>
    public void SetHotbarSlots()
    {
        hotbarSlotsList.Clear();

        for (int i = 0; i < hotbarGO.transform.GetChild(0).transform.childCount; i++)
        {
            hotbarSlotsList.Add(hotbarGO.transform.GetChild(0).GetChild(i).GetComponent<UI_HotbarSlot>());
        }
    }

    /// <summary>
    /// Clamps hotbarIndex, records selectedHotbarSlot, resets every slot to normal, then highlights
    /// the selected one and aims the name label 120 units above it.
    /// </summary>
    public void UpdateHotbarName()
    {
        // Steps the index back one place: with 4 slots and an index of 4 it becomes 3.
        if (hotbarIndex >= hotbarSlotsList.Count && hotbarSlotsList.Count >= 1)
        {
            hotbarIndex--;
        }
        // With no slots there is no selected slot.
        selectedHotbarSlot = hotbarSlotsList.Count >= 1 ? hotbarSlotsList[hotbarIndex] : null;

        for (int i = 0; i < hotbarSlotsList.Count; i++)
        {
            hotbarSlotsList[i].ChangeState_Normal();
        }

        // With no slots the name label is hidden; the one-slot and many-slot branches do the same
        // work.
        if(hotbarSlotsList.Count == 0)
        {
            hotbarItemNameTrans.gameObject.SetActive(false);
        }
        else if(hotbarSlotsList.Count == 1)
        {
            hotbarItemNameTrans.transform.SetParent(hotbarGO.transform);
            hotbarItemNameTrans.gameObject.SetActive(true);
            UI_HotbarSlot _hotbarSlot = hotbarSlotsList[hotbarIndex];
            if (_hotbarSlot != null)
            {
                hotbarItemNameTargetPos = new(_hotbarSlot.transform.localPosition.x, _hotbarSlot.transform.localPosition.y + 120f);
                UpdateHotbarItemNameText(_hotbarSlot);

                _hotbarSlot.ChangeState_Preview();
            }
        }
        else
        {
            hotbarItemNameTrans.transform.SetParent(hotbarGO.transform);
            hotbarItemNameTrans.gameObject.SetActive(true);
            UI_HotbarSlot _hotbarSlot = hotbarSlotsList[hotbarIndex];
            if (_hotbarSlot != null)
            {
                hotbarItemNameTargetPos = new(_hotbarSlot.transform.localPosition.x, _hotbarSlot.transform.localPosition.y + 120f);
                UpdateHotbarItemNameText(_hotbarSlot);

                _hotbarSlot.ChangeState_Preview();
            }
        }
        // Re-enables the outline on whatever the player is currently looking at.
        if (InteractManager.instance.interactable != null)
        {
            InteractManager.instance.interactable.ToggleOutline(true);
        }
    }

    /// <summary>
    /// Shows the localized slot name, plus the owned count in brackets whenever that count is not
    /// exactly 1, including 0; a slot with no item shows the name alone. A count of 12 adds a
    /// bracketed value formatted by ParseInt.
    /// </summary>
    void UpdateHotbarItemNameText(UI_HotbarSlot hotbarSlot)
    {
        if (hotbarSlot.itemInfo != null)
        {
            int itemsInInv = this.itemsInInv[hotbarSlot.itemInfo.itemID];
            if (itemsInInv != 1)
            {
                string itemNameTerm = LocalizationManager.GetTranslation_TermIfNull("Items/" + hotbarSlot.slotName, hotbarSlot.slotName);
                hotbarItemNameText.text = itemNameTerm + " [" + itemsInInv.ParseInt(3, 10000, true) + "]";
            }
            else
            {
                string itemNameTerm = LocalizationManager.GetTranslation_TermIfNull("Items/" + hotbarSlot.slotName, hotbarSlot.slotName);
                hotbarItemNameText.text = itemNameTerm;
            }
        }
        else
        {
            string itemNameTerm = LocalizationManager.GetTranslation_TermIfNull("Items/" + hotbarSlot.slotName, hotbarSlot.slotName);
            hotbarItemNameText.text = itemNameTerm;
        }
    }

    /// <summary>
    /// Runs when a dragged slot is released. Released outside any slot, the drag is cancelled; over
    /// another slot, the two slots exchange items; over the same slot nothing moves. ToolsManager
    /// then recomputes the extra items in hand.
    /// </summary>
    public void SwapHotbarItems()
    {
        if (mouseInHotbarSlot == null)
        {
            hotbarSlotHeld = null;
            return;
        }

        if (mouseInHotbarSlot != hotbarSlotHeld)
        {
            ItemInfo _itemInfoHeld = hotbarSlotHeld.itemInfo;
            ItemInfo _itemInfoMouse = mouseInHotbarSlot.itemInfo;
            hotbarSlotHeld.UITool.SetToolInfo(_itemInfoMouse);
            mouseInHotbarSlot.UITool.SetToolInfo(_itemInfoHeld);
            AudioManager2.instance.PlaySound("Inv_EquipItem");
        }

        UpdateHotbarItemNameText(mouseInHotbarSlot);
        ToolsManager.instance.UpdateExtraItemsInHand();
        hotbarSlotHeld = null;
    }

    /// <summary>
    /// Hovering a slot moves the name label target 120 units above it and shows that slot's name
    /// and count.
    /// </summary>
    public void ChangeMouseInHotbarSlot(UI_HotbarSlot _hotbarSlot)
    {
        mouseInHotbarSlot = _hotbarSlot;

        hotbarItemNameTrans.transform.SetParent(hotbarGO.transform);
        hotbarItemNameTrans.gameObject.SetActive(true);
        hotbarItemNameTargetPos = new Vector2(mouseInHotbarSlot.transform.localPosition.x, mouseInHotbarSlot.transform.localPosition.y + 120f);
        UpdateHotbarItemNameText(mouseInHotbarSlot);
    }
    public void HideMouseInHotbarSlot()
    {
        mouseInHotbarSlot = null;
        hotbarItemNameTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the right-click hint with the action name localized under the "Actions/" prefix.
    /// </summary>
    public void UpdateHotbarSecondaryAction(string _rightClickActionName)
    {
        hotbarSecondaryActionGO.SetActive(true);
        string title = LocalizationManager.GetTranslation_TermIfNull("Actions/" + _rightClickActionName, _rightClickActionName);
        hotbarSecondaryActionNameText.text = title;
    }

    public void ResetHotbarSecondaryAction()
    {
        hotbarSecondaryActionGO.SetActive(false);
    }
    /// <summary>
    /// Hover preview for a category button: hides sub-categories, lists and materials, shows the
    /// category's localized name and parents the name label to that button 75 units up.
    /// </summary>
    public void PreviewBuildCategory(int _catIndex)
    {
        buildItemNameTrans.gameObject.SetActive(true);
        buildingsSubGroupTrans.gameObject.SetActive(false);
        buildMaterialsGO.SetActive(false);
        buildMaterialsGO.transform.SetParent(buildingsAllGroupGO.transform);
        buildsParent.gameObject.SetActive(false);
        string name = buildCategories[_catIndex].buildCatName;
        string localized = LocalizationManager.GetTranslation_TermIfNull("Builds/" + name, name);
        buildItemNameText.text = localized;
        buildItemDescText.text = string.Empty;
        this.currPreviewBuildCat = _catIndex;

        for (int i = 0; i < buildMaterialsList.Length; i++)
        {
            buildMaterialsList[i].gameObject.SetActive(false);
        }
        buildItemNameTrans.SetParent(buildingsGroupTrans.GetChild(this.currPreviewBuildCat));
        buildItemNameTargetPos = new Vector2(0, 75);
        // Y is snapped to the target at once; only x is left for Update's easing.
        buildItemNameTrans.localPosition = new Vector3(buildItemNameTrans.localPosition.x, buildItemNameTargetPos.y);
    }

    /// <summary>
    /// Click on a category. With two or more sub-categories it shows buttons for those holding at
    /// least one unlocked build; otherwise it lists the builds of sub-category 0 directly.
    /// </summary>
    public void SelectBuildCategory(int _catIndex)
    {
        AudioManager2.instance.PlaySound("BuildMenu_SelectCategory");
        currPreviewBuildCat = _catIndex;

        for (int i = 0; i < buildingsSubGroupTrans.childCount; i++)
        {
            Destroy(buildingsSubGroupTrans.GetChild(i).gameObject);
        }
        if (buildCategories[_catIndex].CategoriesList.Length >= 2)
        {
            buildingsSubGroupTrans.gameObject.SetActive(true);
            buildsParent.gameObject.SetActive(false);
            buildItemNameTrans.gameObject.SetActive(false);
            buildItemNameTrans.SetParent(buildingsAllGroupGO.transform);
            Vector3 trans = buildingsGroupTrans.GetChild(currPreviewBuildCat).localPosition;
            // The sub-category row sits 125 units above the chosen category button.
            buildingsSubGroupTargetPos = new Vector3(trans.x, trans.y + 125);
            buildingsSubGroupTrans.localPosition = new Vector3(buildingsSubGroupTrans.localPosition.x, buildingsSubGroupTargetPos.y);

            int sortZ = 0;
            for (int i = 0; i < buildCategories[_catIndex].CategoriesList.Length; i++)
            {
                // A sub-category gets a button if any build in it is unlocked.
                bool valuesOut = false;
                int max = buildCategories[currPreviewBuildCat].CategoriesList[i].buildsInCategoryList.Length;
                for (int j = 0; j < max; j++)
                {
                    GardenItemInfo gardenItemInfo = buildCategories[currPreviewBuildCat].CategoriesList[i].buildsInCategoryList[j];
                    // A build counts as unlocked when the highest biome index reached is at least
                    // its biomeNeededToUnlockBuild, or its recipe has been researched at least
                    // once.
                    if (gardenItemInfo.biomeNeededToUnlockBuild <= IslandsManager.instance.maxBiomeIndex ||
                        ResearchManager.instance.recipesUnlocked[gardenItemInfo.buildIndex] >= 1)
                    {
                        valuesOut = true;
                        break;
                    }
                }
                if (valuesOut)
                {
                    Instantiate(buildSubCatButtonPrefab, buildingsSubGroupTrans).SetupBuildSubGroup(i, buildCategories[_catIndex].CategoriesList[i].buildSubCatIcon, sortZ);
                    // sortZ counts only the buttons created, so shown buttons get 0, 1, 2 without
                    // gaps, while i keeps the sub-category's index in the table.
                    sortZ++;
                }
            }
        }
        else
        {
            // Single-list path: currPreviewBuildSubCat becomes 0 so PreviewBuildItem indexes
            // CategoriesList[0].
            currPreviewBuildSubCat = 0;
            buildsParent.gameObject.SetActive(true);
            buildItemNameTrans.gameObject.SetActive(false);
            buildItemNameTrans.SetParent(buildingsAllGroupGO.transform);
            Vector3 trans = buildingsGroupTrans.GetChild(currPreviewBuildCat).localPosition;
            buildsParentTargetPos = new Vector3(trans.x, trans.y + 75);
            buildsParent.localPosition = new Vector3(buildsParent.localPosition.x, buildsParentTargetPos.y);

            for (int i = 0; i < buildsParent.childCount; i++)
            {
                Destroy(buildsParent.GetChild(i).gameObject);
            }

            int max = buildCategories[currPreviewBuildCat].CategoriesList[0].buildsInCategoryList.Length;
            int positions = 0;
            for (int i = 0; i < max; i++)
            {
                GardenItemInfo gardenItemInfo = buildCategories[currPreviewBuildCat].CategoriesList[0].buildsInCategoryList[i];
                if (gardenItemInfo.biomeNeededToUnlockBuild <= IslandsManager.instance.maxBiomeIndex ||
                    ResearchManager.instance.recipesUnlocked[gardenItemInfo.buildIndex] >= 1) 
                {
                    UI_BuildRecipe buildRecipe = Instantiate(buildRecipePrefab, buildsParent);

                    // outFromGame is true for a build listed because its biome was reached while
                    // its recipe has not been researched.
                    bool outFromGame = gardenItemInfo.buildIndex != -1 && ResearchManager.instance.recipesUnlocked[gardenItemInfo.buildIndex] < 1;

                    bool building = false;
                    int buildIndex = gardenItemInfo.buildIndex;
                    // building is true once this build has been placed at least once, or when its
                    // price does not scale.
                    if (PlayerGardenInventory.instance.buildsNumberBuilt[buildIndex] >= 1 || !gardenItemInfo.scalablePrice)
                    {
                        building = true;
                    }

                    buildRecipe.SetInfo(gardenItemInfo, outFromGame, building);
                    // initialSortZ counts down from max, so the first entry gets the largest
                    // value; catIndex keeps the position in the full list, which PreviewBuildItem
                    // needs when locked builds were skipped.
                    buildRecipe.initialSortZ = max - i;
                    buildRecipe.catIndex = i;
                    positions++;
                }
            }
            // The grid gets one constraint per shown recipe, capped at 15: 20 unlocked recipes
            // give a constraintCount of 15.
            if (positions >= 15)
            {
                positions = 15;
            }
            buildsParentGrid.constraintCount = positions;
        }
    }

    /// <summary>
    /// Hover preview for a sub-category button: _catIndex is the table index, _catIndexInHolder the
    /// child position among the shown buttons, which is where the name label is parented.
    /// </summary>
    public void PreviewBuildSubCategory(int _catIndex, int _catIndexInHolder)
    {
        buildItemNameTrans.gameObject.SetActive(true);
        buildMaterialsGO.SetActive(false);
        buildMaterialsGO.transform.SetParent(buildingsAllGroupGO.transform);
        buildsParent.gameObject.SetActive(false);
        currPreviewBuildSubCat = _catIndex;
        string name = buildCategories[currPreviewBuildCat].CategoriesList[_catIndex].buildSubCatName;
        string localized = LocalizationManager.GetTranslation_TermIfNull("Builds/" + name, name);
        buildItemNameText.text = localized;
        buildItemDescText.text = string.Empty;
        this.currPreviewBuildSubCat = _catIndex;

        for (int i = 0; i < buildMaterialsList.Length; i++)
        {
            buildMaterialsList[i].gameObject.SetActive(false);
        }

        buildItemNameTrans.SetParent(buildingsSubGroupTrans.GetChild(_catIndexInHolder));
        buildItemNameTargetPos = new Vector2(0, 75);
        buildItemNameTrans.localPosition = new Vector3(buildItemNameTrans.localPosition.x, buildItemNameTargetPos.y);
    }

    public void SelectBuildSubCategory(int _catIndex, int _catIndexHolder)
    {
        AudioManager2.instance.PlaySound("BuildMenu_SelectCategory");
        buildsParent.gameObject.SetActive(true);
        buildItemNameTrans.gameObject.SetActive(false);
        buildItemNameTrans.SetParent(buildingsAllGroupGO.transform);
        currPreviewBuildSubCat = _catIndex;

        currBuildItem = 0;

        // The recipe list sits 195 units above the sum of the category button's and the
        // sub-category button's local positions.
        Vector2 pos = buildingsGroupTrans.GetChild(currPreviewBuildCat).localPosition + buildingsSubGroupTrans.GetChild(_catIndexHolder).localPosition;
        buildsParentTargetPos = new Vector3(pos.x, pos.y + 195);
        buildsParent.localPosition = new Vector3(buildsParent.localPosition.x, buildsParentTargetPos.y);

        for (int i = 0; i < buildsParent.childCount; i++)
        {
            Destroy(buildsParent.GetChild(i).gameObject);
        }

        // Same unlock filter, flags and grid cap as the single-list branch of SelectBuildCategory,
        // applied to the chosen sub-category.
        int max = buildCategories[currPreviewBuildCat].CategoriesList[currPreviewBuildSubCat].buildsInCategoryList.Length;
        int positions = 0;

        for (int i = 0; i < max; i++)
        {
            GardenItemInfo gardenItemInfo = buildCategories[currPreviewBuildCat].CategoriesList[currPreviewBuildSubCat].buildsInCategoryList[i];
            if (gardenItemInfo.biomeNeededToUnlockBuild <= IslandsManager.instance.maxBiomeIndex ||
                ResearchManager.instance.recipesUnlocked[gardenItemInfo.buildIndex] >= 1)
            {
                UI_BuildRecipe buildRecipe = Instantiate(buildRecipePrefab, buildsParent);

                bool outFromGame = gardenItemInfo.buildIndex != -1 && ResearchManager.instance.recipesUnlocked[gardenItemInfo.buildIndex] < 1;

                bool building = false;
                int buildIndex = gardenItemInfo.buildIndex;
                if (PlayerGardenInventory.instance.buildsNumberBuilt[buildIndex] >= 1 || !gardenItemInfo.scalablePrice)
                {
                    building = true;
                }

                buildRecipe.SetInfo(gardenItemInfo, outFromGame, building);
                buildRecipe.initialSortZ = max - i;
                buildRecipe.catIndex = i;
                positions++;
            }
        }
        if (positions >= 15)
        {
            positions = 15;
        }
        buildsParentGrid.constraintCount = positions;
    }

    /// <summary>
    /// Counts the material lines whose owned quantity covers the scaled cost, stores whether all
    /// are covered in canPlaceBuild, and puts the build in hand unless materials are checked and
    /// missing. A build with no materials always passes, since 0 &gt;= 0.
    /// </summary>
    public void SelectBuildItem(GardenItemInfo _gardenItemInfo, bool _checkMaterials = true)
    {
        int enougMaterials = 0;

        for (int i = 0; i < _gardenItemInfo.itemMaterialList.Length; i++)
        {
            int quantityInInv = QuantityInInv(_gardenItemInfo.itemMaterialList[i].itemInfo.itemID);
            int quantityNeeded = QuantityNeeded(_gardenItemInfo, _gardenItemInfo.itemMaterialList[i].quantityNeeded);
            if (quantityInInv >= quantityNeeded)
            {
               enougMaterials++;
            }
        }

        PlayerGardenInventory.instance.canPlaceBuild = enougMaterials >= _gardenItemInfo.itemMaterialList.Length;
        // Passing false for _checkMaterials puts the build in hand even when canPlaceBuild is
        // false.
        if (!_checkMaterials || PlayerGardenInventory.instance.canPlaceBuild)
        {
            AudioManager2.instance.PlaySound("BuildMenu_SelectBuildItem");
            UI_ExtraBuildsPanelsManager.instance.ToggleOff_AllUIs();
            playerGardenInventory.SetItemToHand(_gardenItemInfo);
            UI_BuildsMaterialsExtraManager.instance.SetupExtraMaterials(_gardenItemInfo);
            CloseBuildMenu();
        }
        else
        {
            AudioManager2.instance.PlaySound("BuildMenu_NotEnoughItems");
        }
    }

    /// <summary>
    /// _currBuildItem is the full-list index stored in catIndex, not the position among shown
    /// recipes.
    /// </summary>
    public void PreviewBuildItem(int _currBuildItem)
    {
        currBuildItem = _currBuildItem;
        GardenItemInfo gardenItemInfo = buildCategories[currPreviewBuildCat].CategoriesList[currPreviewBuildSubCat].buildsInCategoryList[_currBuildItem];
        UI_Tooltip_Builds.instance.SetInfo(gardenItemInfo);
    }

    /// <summary>
    /// After one frame it places the name label 80 units up and the materials panel 90 units plus
    /// the label's height up.
    /// </summary>
    IEnumerator DelayPreviewBuildItem()
    {
        buildItemNameTrans.gameObject.SetActive(true);
        buildMaterialsGO.SetActive(true);
        yield return null;

        buildItemNameTargetPos = new Vector2(0, 80);
        buildItemNameTrans.localPosition = new Vector3(buildItemNameTrans.localPosition.x, buildItemNameTargetPos.y);

        buildMaterialsTargetPos = new Vector2(0, (80 + 10) + buildItemNameTrans.GetComponent<RectTransform>().sizeDelta.y);
        buildMaterialsGO.transform.localPosition = new Vector3(buildMaterialsGO.transform.localPosition.x, buildMaterialsTargetPos.y);
    }

    public void PreviewBuildItem_Blocked(int _currBuildItem)
    {

    }


    public int QuantityInInv(int _index)
    {
        return itemsInInv[_index];
    }

    /// <summary>
    /// Cost grows with the square of how many of this build exist, then drops by 10% per level of
    /// an upgrade, never below 1. Example: base 10 with 3 built gives 10*9/30 = 3 extra, so 13; at
    /// upgrade level 2 the discount 2.6 rounds to 3, giving 10.
    /// </summary>
    public int QuantityNeeded(GardenItemInfo _gardenItemInfo, int _quantity)
    {
        int quantityOld = _quantity;

        int buildsBuiltInGame = PlayerGardenInventory.instance.buildsNumberBuilt[_gardenItemInfo.buildIndex];

        // The division is integer before rounding, so the extra cost is truncated: base 10 with 1
        // built adds 0.
        int addExtraCost = Mathf.RoundToInt((quantityOld * (buildsBuiltInGame * buildsBuiltInGame)) / 30);
        
        int quantityNew = quantityOld + addExtraCost;

        int hammerDiscount = Mathf.RoundToInt(quantityNew * 0.1f * UpgradesData.instance.GetUpgrade_Int(8));

        int _value = quantityNew - hammerDiscount;
        // A discount large enough to reach zero or below still leaves a cost of 1.
        if (_value < 1)
        {
            _value = 1;
        }
        return _value;
    }

    /// <summary>
    /// Hides the build name label and materials panel and moves both back under
    /// buildingsAllGroupGO.
    /// </summary>
    public void HideBuildItem()
    {
        buildItemNameTrans.gameObject.SetActive(false);
        buildItemNameTrans.SetParent(buildingsAllGroupGO.transform);
        buildMaterialsGO.SetActive(false);
        buildMaterialsGO.transform.SetParent(buildingsAllGroupGO.transform);
    }

    /// <summary>
    /// Refreshes the hotbar label for the selected slot in the same format as
    /// UpdateHotbarItemNameText.
    /// </summary>
    public void UpdateItemNameQuantity()
    {
        if (selectedHotbarSlot != null && selectedHotbarSlot.itemInfo != null)
        {
            // Runs only when the selected slot has an item; an empty slot keeps its current label.
            int itemsInInv = this.itemsInInv[selectedHotbarSlot.itemInfo.itemID];
            if (itemsInInv != 1)
            {
                string itemNameTerm = LocalizationManager.GetTranslation_TermIfNull("Items/" + selectedHotbarSlot.slotName, selectedHotbarSlot.slotName);
                hotbarItemNameText.text = itemNameTerm + " [" + itemsInInv.ParseInt(3, 10000, true) + "]";
            }
            else
            {
                string itemNameTerm = LocalizationManager.GetTranslation_TermIfNull("Items/" + selectedHotbarSlot.slotName, selectedHotbarSlot.slotName);
                hotbarItemNameText.text = itemNameTerm;
            }
        }
    }

    /// <summary>
    /// Hides the hotbar and crosshair while the build menu is open; ShowCurrentBar shows both
    /// again.
    /// </summary>
    public void HideBars()
    {
        hotbarGO.SetActive(false);
        crosshairGO.SetActive(false);
    }
    public void ShowCurrentBar()
    {
        hotbarGO.SetActive(true);
        crosshairGO.SetActive(true);
    }

    /// <summary>
    /// Adds to the owned count and lifetime total, clamps one-time items to 1, shows or merges a
    /// pickup popup, refreshes the hotbar label for this item, handles tier upgrades, then fires
    /// the item's onPickupEvent.
    /// </summary>
    public void AddItemToInv(ItemInfo _itemInfo, int _quantity, bool _showAlert = true, bool _excludeFromRecent = false)
    {
        int itemID = _itemInfo.itemID;
        itemsInInv[itemID] += _quantity;
        itemesPickedInTotal[itemID] += _quantity;
        if (_itemInfo.onlyCanCraftOnce)
        {
            // A one-time item stays at 1 however many are added, while the lifetime total still
            // grows by _quantity.
            itemsInInv[itemID] = 1;
        }


        // Popups appear only when pickup alerts are on in the pause settings and no menu other
        // than the build menu is open.
        if (_showAlert && PauseUI.instance.save_pickupAlerts == 1)
        {
            if (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 3)
            {
                // A popup already showing this item is updated with its quantityOld plus the new
                // amount, 2 then 3 giving 5, and its timer is set back to 4 seconds.
                if (itemIDPopupList.Contains(itemID))
                {
                    UI_ItemPopup itemPopup = itemPopupList[itemIDPopupList.IndexOf(itemID)];
                    int quantityOld = itemPopup.quantityOld + _quantity;
                    itemPopup.UpdateInfo(_itemInfo.itemName, itemsInInv[itemID], _quantity, quantityOld);
                    itemPopup.timeToDestroy = 4f;
                }
                else
                {
                    UI_ItemPopup itemPopup = Instantiate(itemPopupPrefab, itemPopupParent);
                    itemPopup.SetupInfo(itemID, _itemInfo.itemName, _itemInfo.itemIcon, itemsInInv[itemID], _quantity);
                    itemIDPopupList.Add(itemID);
                    itemPopupList.Add(itemPopup);
                }
            }

            // The chat log layout refresh is queued whenever alerts are on, even if a menu kept
            // the popup from showing.
            StartCoroutine("UpdateChatlogLayout");
        }


        if (selectedHotbarSlot != null && selectedHotbarSlot.itemInfo != null && selectedHotbarSlot.itemInfo.itemID == itemID)
        {
            UpdateItemNameQuantity();
        }

        // For a one-time item, when its lower-tier item is owned or there is none, the new item
        // replaces the lower tier in the toolbar, one unit of the lower tier is consumed, and the
        // hotbar is refreshed.
        if (_itemInfo.onlyCanCraftOnce)
        {
            if ((_itemInfo.lowerTierItemCraft != null && this.itemsInInv[_itemInfo.lowerTierItemCraft.itemID] >= 1) || _itemInfo.lowerTierItemCraft == null)
            {
                if (ToolsManager.instance.ThereIsItemInToolbar(_itemInfo.lowerTierItemCraft))
                {
                    ToolsManager.instance.UpdateToolsBar_ReplaceTool(_itemInfo.lowerTierItemCraft, _itemInfo);
                }
                if (_itemInfo.lowerTierItemCraft != null)
                {
                    RemoveItemFromInv_Simple(_itemInfo.lowerTierItemCraft);
                }
                AudioManager2.instance.PlaySound("PickupItem_Important");
                // The staggered delays keep the same order as UpdateEquiItemDelay: slot list, then
                // label, then tool.
                Invoke("SetHotbarSlots", 0.01f);
                Invoke("UpdateHotbarName", 0.015f);
                Invoke("SetToolInHand", 0.02f);
                // Flags the item's category button and the global alert so the new item is marked
                // in the inventory.
                invCategoryChangeList[_itemInfo.itemTypeIndex].ToggleNewItemAlert(true);
                InvAlertNewItem.instance.ToggleAlert(true);
            }
        }

        // Fired after all bookkeeping, so listeners see the updated count.
        _itemInfo.onPickupEvent.Invoke();
    }

    /// <summary>
    /// Once five entries exist the oldest, child 0, is destroyed before the new one is added.
    /// </summary>
    public void AddChatlog(string _text, Color _color)
    {
        if (chatlogPopupParent.childCount >= 5)
        {
            Destroy(chatlogPopupParent.GetChild(0).gameObject);
        }
        Instantiate(chatlogPopupPrefab, chatlogPopupParent).SetupInfo(_text, _color);
        StartCoroutine("UpdateChatlogLayout");
    }

    /// <summary>
    /// Waits a frame so new or destroyed children are in place, then toggles the main chat log
    /// layout group to force a relayout; the other two groups are not touched.
    /// </summary>
    public IEnumerator UpdateChatlogLayout()
    {
        yield return null;
        chatlogLayoutGroup.enabled = false;
        chatlogLayoutGroup.enabled = true;
    }

    /// <summary>
    /// Like AddItemToInv, but without the lifetime total, one-time clamping, tier handling, chat
    /// layout refresh or pickup event.
    /// </summary>
    public void AddItemToInv_ToTotal(ItemInfo _itemInfo, int _quantityInTotal, bool _showAlert = true)
    {
        int itemID = _itemInfo.itemID;
        itemsInInv[itemID] += _quantityInTotal;

        if (_showAlert && PauseUI.instance.save_pickupAlerts == 1)
        {
            if (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 3)
            {
                if (itemIDPopupList.Contains(itemID))
                {
                    UI_ItemPopup itemPopup = itemPopupList[itemIDPopupList.IndexOf(itemID)];
                    int quantityOld = itemPopup.quantityOld + _quantityInTotal;
                    itemPopup.UpdateInfo(_itemInfo.itemName, itemsInInv[itemID], _quantityInTotal, quantityOld);
                    itemPopup.timeToDestroy = 4f;
                }
                else
                {
                    UI_ItemPopup itemPopup = Instantiate(itemPopupPrefab, itemPopupParent);
                    itemPopup.SetupInfo(itemID, _itemInfo.itemName, _itemInfo.itemIcon, itemsInInv[itemID], _quantityInTotal);
                    itemIDPopupList.Add(itemID);
                    itemPopupList.Add(itemPopup);
                }
            }
        }

        if (selectedHotbarSlot != null && selectedHotbarSlot.itemInfo != null && selectedHotbarSlot.itemInfo.itemID == itemID)
        {
            UpdateItemNameQuantity();
        }

    }

    /// <summary>
    /// Count and popup only; unlike AddItemToInv_ToTotal it does not refresh the hotbar label
    /// either.
    /// </summary>
    public void AddItemToInv_Simple(ItemInfo _itemInfo, int _quantityInTotal, bool _showAlert = true)
    {
        int itemID = _itemInfo.itemID;
        itemsInInv[itemID] += _quantityInTotal;

        if (_showAlert && PauseUI.instance.save_pickupAlerts == 1)
        {
            if (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 3)
            {
                if (itemIDPopupList.Contains(itemID))
                {
                    UI_ItemPopup itemPopup = itemPopupList[itemIDPopupList.IndexOf(itemID)];
                    int quantityOld = itemPopup.quantityOld + _quantityInTotal;
                    itemPopup.UpdateInfo(_itemInfo.itemName, itemsInInv[itemID], _quantityInTotal, quantityOld);
                    itemPopup.timeToDestroy = 4f;
                }
                else
                {
                    UI_ItemPopup itemPopup = Instantiate(itemPopupPrefab, itemPopupParent);
                    itemPopup.SetupInfo(itemID, _itemInfo.itemName, _itemInfo.itemIcon, itemsInInv[itemID], _quantityInTotal);
                    itemIDPopupList.Add(itemID);
                    itemPopupList.Add(itemPopup);
                }
            }
        }
    }



    /// <summary>
    /// Removes the popup and its ID together so the parallel lists stay aligned; removal by value
    /// drops the first matching ID.
    /// </summary>
    public void RemoveFromList(UI_ItemPopup _itemPopup)
    {
        itemIDPopupList.Remove(_itemPopup.itemID);
        itemPopupList.Remove(_itemPopup);
        StartCoroutine("UpdateChatlogLayout");
    }

    public bool HaveItemInInv(int _itemID)
    {
        bool _value = itemsInInv[_itemID] >= 1 ? true : false;
        return _value;
    }

    /// <summary>
    /// Refuses when the number of distinct entries has reached maxSlotsInBackpack; the check runs
    /// before the key lookup, so a full backpack also takes no more of an ID it already holds.
    /// Popups show the backpack quantity rather than the inventory count.
    /// </summary>
    public void AddItemToBackpack(int _itemID, int _quantity)
    {
        if(itemsInBackpack.Count >= maxSlotsInBackpack)
        {
            return;
        }

        if (itemsInBackpack.ContainsKey(_itemID))
        {
            itemsInBackpack[_itemID] += _quantity;
        }
        else
        {
            itemsInBackpack.Add(_itemID, _quantity);
        }

        if(PauseUI.instance.save_pickupAlerts == 1)
        {
            if (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 3)
            {
                // ItemList.instance.itemList is indexed by item ID here.
                ItemInfo _itemInfo = ItemList.instance.itemList[_itemID];

                if (itemIDPopupList.Contains(_itemID))
                {
                    UI_ItemPopup itemPopup = itemPopupList[itemIDPopupList.IndexOf(_itemID)];
                    int quantityOld = itemPopup.quantityOld + _quantity;
                    itemPopup.UpdateInfo(_itemInfo.itemName, itemsInBackpack[_itemID], _quantity, quantityOld);
                    itemPopup.timeToDestroy = 4f;
                }
                else
                {
                    UI_ItemPopup itemPopup = Instantiate(itemPopupPrefab, itemPopupParent);
                    itemPopup.SetupInfo(_itemID, _itemInfo.itemName, _itemInfo.itemIcon, itemsInBackpack[_itemID], _quantity);
                    itemIDPopupList.Add(_itemID);
                    itemPopupList.Add(itemPopup);
                }
            }
        }

        // The backpack panel is rebuilt only while the inventory is open.
        if (inInv)
        {
            UpdateBackpackPanel();
        }
    }

    public void AddChatAlert()
    {
        
    }

    /// <summary>
    /// Takes the whole stack out and returns its size; the ID must be present, as the Dictionary
    /// indexer throws KeyNotFoundException otherwise.
    /// </summary>
    public int RemoveItemFromBackpack(int _itemID)
    {
        int quantity = itemsInBackpack[_itemID];
        itemsInBackpack.Remove(_itemID);
        return quantity;
    }

    /// <summary>
    /// Rebuilds one backpack slot per dictionary entry, numbered in enumeration order.
    /// </summary>
    public void UpdateBackpackPanel()
    {
        for (int i = 0; i < invSlotsBackpackParent.childCount; i++)
        {
            Destroy(invSlotsBackpackParent.GetChild(i).gameObject);
        }

        int sortIndex = 0;
        foreach (KeyValuePair<int, int> item in itemsInBackpack)
        {
            UI_InvSlotBackpack invSlot = Instantiate(invSlotBackpack, invSlotsBackpackParent);
            invSlot.initialSortZ = sortIndex;
            invSlot.SetupInfo(ItemList.instance.itemList[item.Key]);
            sortIndex++;
        }
    }

    /// <summary>
    /// The ID must be present in itemsInBackpack, or the indexer throws.
    /// </summary>
    public int GetQuantityFromItemInBackpack(int _itemID)
    {
        return itemsInBackpack[_itemID];
    }

    /// <summary>
    /// Capacity becomes 15 plus the artifact efficiency truncated toward zero, so 2.7 gives 17.
    /// </summary>
    public void UpdateBackpackSpace()
    {
        maxSlotsInBackpack = 15 + (int)ArtifactsManager.instance.GetArtifactEfficiency(7);
    }
    public void ToggleCanBuildCross(bool _state)
    {
        canBuildCrossGO.SetActive(_state);
    }





}

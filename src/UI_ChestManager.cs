/*
 * Runs the chest menu: opening it shows the inventory beside a list of the chest's contents, and
 * moves items both ways between a Build_Chest and InventoryManager. ToggleMenu(true) stores the
 * chest and sub-type, frees the cursor, halts camera look and fills the panel; CloseMenu undoes
 * those steps and notifies the extra builds panel. Every transfer action edits the chest first,
 * then rebuilds the slot list from the chest's itemsInChest, then refreshes the inventory views.
 * The rebuild destroys and reinstantiates all slots, and a one-frame coroutine then re-runs the
 * vertical layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TelviVel.FirstPersonController;
using I2.Loc;

public class UI_ChestManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake; if several instances wake, the last one becomes the shared instance.
	/// </summary>
	public static UI_ChestManager instance;

    public GameObject menuGO;
	
	public UI_InvSlotChest invSlotChest;
	public Transform invSlotsParent;
	
	public TextMeshProUGUI craftTittleText;
	public Image craftIconImage;
	
	public VerticalLayoutGroup verticalLayoutGroup;
	
	public GameObject barGO;
	public GameObject autoFillGO;
	public TextMeshProUGUI autoFillText;
	
	[HideInInspector]
	public Build_Chest build_Chest;
	
	[HideInInspector]
	public int subChestTypeIndex;

    private void Awake() {
	    instance = this;
    }
    
    /// <summary>
    /// Closing only hides the menus and clears inInv; cursor, camera, interact group and inMenu are
    /// restored by CloseMenu, which calls this.
    /// </summary>
    public void ToggleMenu(bool _state, bool _showFilterUI = false, Build_Chest _build_Chest = null, int _subChestTypeIndex = 0) {
	    menuGO.SetActive(_state);
	    InventoryManager.instance.invGroupGO.SetActive(_state);
	    
	    InventoryManager.instance.inInv = _state;

	    if (_state) {
    
		    InventoryManager.instance.HideBars();
		    
		    build_Chest = _build_Chest;
	    	subChestTypeIndex = _subChestTypeIndex;
		    
		    // Show or hide auto fill
		    autoFillGO.SetActive(_showFilterUI);
		    barGO.SetActive(_showFilterUI);
		    // Reads _build_Chest directly, so opening with state true needs a real chest despite
		    // the null default.
		    if (_build_Chest.fillIfFreeSpace) {
			    string term3 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Auto fill", "Auto fill");
			    string term = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");
				autoFillText.text = term3 + ": <color=green>" + term + "</color>";
		    } else {
			    string term3 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Auto fill", "Auto fill");
			    string term = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");
			    autoFillText.text = term3 + ": <color=red>" + term + "</color>";
		    }
		    
		    // The title is looked up under "Builds/" plus the item name, falling back to the raw
		    // item name when no translation exists.
		    string term2 = LocalizationManager.GetTranslation_TermIfNull("Builds/" + build_Chest.gardenItem.gardenItemInfo.itemName, build_Chest.gardenItem.gardenItemInfo.itemName);
		    craftTittleText.text = term2;
		    craftIconImage.sprite = build_Chest.gardenItem.gardenItemInfo.buildIcon;
		    
		    // Prompts are hidden, the cursor is freed and camera rotation stops while the menu is
		    // open; CloseMenu reverses each of these.
		    InteractManager.instance.ToggleInteractGroup(false);
		    
		    // Cursor
		    Cursor.visible = true;
		    Cursor.lockState = CursorLockMode.None;
            
		    FirstPersonController.instance.enableCameraRotation = false;

		    // CloseMenu sets this back to -1.
		    PlayerGarden.instance.inMenu = 9;
            
		    // Ocultar item en la mano
		    PlayerGardenInventory.instance.ResetItemInHand();
		    
		    InventoryManager.instance.OpenMenuFromChest();
		    
		    // Runs last, after build_Chest has been assigned above, because the rebuild reads its
		    // itemsInChest.
		    UpdateChestPanel();
	    }
    }
    
    public void CloseMenu() {
	    // Uses build_Chest before ToggleMenu(false); closing does not clear that field.
	    UI_ExtraBuildsPanelsManager.instance.ToggleOn_Chest(build_Chest,build_Chest.canToggleAutoFill);
	    ToggleMenu(false);
	    InventoryManager.instance.ShowCurrentBar();
	    InteractManager.instance.ToggleInteractGroup(true);
	    
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        FirstPersonController.instance.enableCameraRotation = true;
        
        PlayerGarden.instance.inMenu = -1;
        
        // Cerrar menú
		InventoryManager.instance.CloseMenu();
    }
    
    public void SendItem_InvToChest(ItemInfo _itemInfo, int _quantityToMove) {

	    // A full chest still accepts more of an id it already holds, since that only grows an
	    // existing stack. Example: maxSlots 4 with 4 ids stored rejects a fifth id but accepts one
	    // of the four; a chest with canAddItemsToChest false rejects everything.
	    if ((build_Chest.itemsInChest.Count >= build_Chest.maxSlots && !build_Chest.itemsInChest.ContainsKey(_itemInfo.itemID)) || !build_Chest.canAddItemsToChest) {
		    AudioManager2.instance.PlaySound("Cancel");
		    return;
	    }

	    // The chest is changed and redrawn before the same quantity is taken out of the inventory.
	    build_Chest.AddItemToChest(_itemInfo.itemID, _quantityToMove);
	    
	    UpdateChestPanel();
	    
	    InventoryManager.instance.RemoveItemFromInv(_itemInfo,_quantityToMove,true);

	    InventoryManager.instance.UpdateInv();
	    InventoryManager.instance.UpdateInvCategories();
    }
    
    public void SendItem_ChestToInv(ItemInfo _itemInfo, int _quantityToMove) {
	    
	    // Removes from the chest, redraws, then adds the requested quantity to the inventory.
	    build_Chest.RemoveItemFromChest(_itemInfo.itemID, _quantityToMove);
	    
	    UpdateChestPanel();
	    
	    InventoryManager.instance.AddItemToInv(_itemInfo, _quantityToMove, false);
	    
	    InventoryManager.instance.UpdateInv();
	    
	    InventoryManager.instance.UpdateInvCategories();
    }

    private void UpdateChestPanel() {
	    // Reset
	    for (int i = 0; i < invSlotsParent.childCount; i++) {
		    // Destroy is deferred to the end of the frame, so childCount stays the same during
		    // this loop and indexing by i reaches every old slot.
		    Destroy(invSlotsParent.GetChild(i).gameObject);
	    }

	    // Iteración del diccionario de items en el bau para instanciar los slots
	    int tempSortZ = 0;
	    // One slot per dictionary entry; tempSortZ gives each slot a rising index in the
	    // dictionary's enumeration order.
	    foreach (KeyValuePair<int, int> item in build_Chest.itemsInChest) {
		    UI_InvSlotChest slotGO = Instantiate(invSlotChest, invSlotsParent);
		    slotGO.initialSortZ = tempSortZ;
		    slotGO.SetupInfo(ItemList.instance.itemList[item.Key]);
		    tempSortZ++;
	    }
	    
	    // Started by name, so it depends on the method name UpdateVerticalLayout staying
	    // unchanged.
	    StartCoroutine("UpdateVerticalLayout");
    }

    private IEnumerator UpdateVerticalLayout() {
	    // Waiting one frame lets the destroyed slots disappear before the layout group is toggled
	    // to rebuild around the new ones.
	    yield return null;
	    verticalLayoutGroup.enabled = false;
	    verticalLayoutGroup.enabled = true;
    }
    
    public void Action_ToggleAutoFill() {
	    AudioManager2.instance.PlaySound("Build_Chest_Action");
	    // The label logic below matches the one in ToggleMenu, so both must change together to
	    // keep the text consistent.
	    build_Chest.fillIfFreeSpace = !build_Chest.fillIfFreeSpace;
	    
	    // Show or hide auto fill
	    if (build_Chest.fillIfFreeSpace) {
		    string term3 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Auto fill", "Auto fill");
		    string term = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");
		    autoFillText.text = term3 + ": <color=green>" + term + "</color>";
	    } else {
		    string term3 = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Auto fill", "Auto fill");
		    string term = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");
		    autoFillText.text = term3 + ": <color=red>" + term + "</color>";
	    }
    }

    public void Action_TakeAll() {
	    AudioManager2.instance.PlaySound("Build_Chest_Action");
	    
	    // For these sub-types each stack is asked for its count minus one, e.g. 5 requests 4. The
	    // count that RemoveItemFromChest returns, not the request, is what gets added to the
	    // inventory.
	    if (subChestTypeIndex == 1 || subChestTypeIndex == 2 || subChestTypeIndex == 3) {
		    
		    // Iterating a copy lets the chest methods change itemsInChest without breaking the
		    // enumeration; changing a Dictionary during its own foreach throws.
		    Dictionary<int, int> copiedItemsInChest = new Dictionary<int, int>(build_Chest.itemsInChest);
		    foreach (KeyValuePair<int, int> item in copiedItemsInChest) {
			    
				ItemInfo itemToCraft = ItemList.instance.itemList[item.Key];
				int quantity = build_Chest.RemoveItemFromChest(item.Key, item.Value -1);
				InventoryManager.instance.AddItemToInv(itemToCraft,quantity,false);
			    
		    }
		    
	    } else {
	    
		    Dictionary<int, int> copiedItemsInChest = new Dictionary<int, int>(build_Chest.itemsInChest);
		    foreach (KeyValuePair<int, int> item in copiedItemsInChest) {
			    
				ItemInfo itemToCraft = ItemList.instance.itemList[item.Key];
				// The other sub-types remove whole stacks, and the returned count is what the
				// inventory receives.
				int quantity = build_Chest.RemoveAllItemsFromChest(itemToCraft.itemID);
				InventoryManager.instance.AddItemToInv(itemToCraft,quantity,false);
			    
		    }
	    
	    }
	    
	    UpdateChestPanel();

	    InventoryManager.instance.UpdateInv();
	    InventoryManager.instance.UpdateInvCategories();
    }
    
    public void Action_DepositAll() {
	    if (!build_Chest.canAddItemsToChest) {
		    AudioManager2.instance.PlaySound("Cancel");
		    return;
	    }
	    
	    AudioManager2.instance.PlaySound("Build_Chest_Action");
	    
	    // Donde những items en el inventario con los ids de ese chest
	    Dictionary<int, int> copiedItemsInChest = new Dictionary<int, int>(build_Chest.itemsInChest);
	    foreach (KeyValuePair<int, int> item in copiedItemsInChest) {
		    ItemInfo itemToCraft = ItemList.instance.itemList[item.Key];
		    // Items present in the toolbar or flagged onlyCanCraftOnce stay in the inventory; any
		    // other id the chest already holds receives the full inventory count.
		    if (!ToolsManager.instance.ThereIsItemInToolbar(itemToCraft) && !itemToCraft.onlyCanCraftOnce) {
		        // Añadir item al chest
			    build_Chest.AddItemToChest(itemToCraft.itemID, InventoryManager.instance.itemsInInv[itemToCraft.itemID]);
			    
			    // Quitarlo del inventario
			    InventoryManager.instance.RemoveItemFromInv(itemToCraft, InventoryManager.instance.itemsInInv[itemToCraft.itemID],true);
		    }

	    }
	    
	    
	    // Quick deposit items from the inv category into the free slots of the chest
	    int slotsLeftInChest = build_Chest.maxSlots - build_Chest.itemsInChest.Count;
	    // Only items in the inventory category currently chosen by currSortIndex are candidates
	    // for filling free slots.
	    ItemInfo[] items = ItemList.instance.itemsTypes[InventoryManager.instance.currSortIndex].itemsList;
	    int whileTest = 0;
	    // Each skipped item raises slotsLeftInChest, so only real deposits use up a free slot.
	    // Example: 2 free slots and items [a with 0 held, b, c]: a is skipped and the bound
	    // becomes 3, then b and c are deposited. Reaching the end of items stops the loop first.
	    for (int i = 0; i < slotsLeftInChest; i++) {
		    // Check array bounds
		    if (i >= items.Length) {
			    break;
		    }
		    
		    // No deposita ni los que debería añadir a la barra
		    if (InventoryManager.instance.itemsInInv[items[i].itemID] >= 1) {

			    if (!ToolsManager.instance.ThereIsItemInToolbar(items[i]) && !items[i].onlyCanCraftOnce) {
			        // Añadir item al chest
				    build_Chest.AddItemToChest(items[i].itemID, InventoryManager.instance.itemsInInv[items[i].itemID]);
				    
				    // Quitarlo del inventario
				    InventoryManager.instance.RemoveItemFromInv(items[i], InventoryManager.instance.itemsInInv[items[i].itemID], true);
			    } else {
				    slotsLeftInChest++;
				    
				    whileTest++;

				    // Caps skipped items at 100, so the loop ends even if the category is long and
				    // mostly empty.
				    if (whileTest >= 100) {
					    break;
				    }
			    }
				
		    } else {
			    slotsLeftInChest++;
			    
			    whileTest++;

			    if (whileTest >= 100) {
				    break;
			    }
		    }
	    }

	    UpdateChestPanel();

	    InventoryManager.instance.UpdateInv();
	    InventoryManager.instance.UpdateInvCategories();
    }
    
    /// <summary>
    /// Like the first half of Action_DepositAll, but without the toolbar or craft-once filter. Only
    /// ids the chest already holds are topped up, so no new slot is ever taken.
    /// </summary>
    public void Action_QuickStack() {
	    if (!build_Chest.canAddItemsToChest) {
		    AudioManager2.instance.PlaySound("Cancel");
		    return;
	    }
	    
	    AudioManager2.instance.PlaySound("Build_Chest_Action");
	    
	    // Donde những items en el inventario con los ids de ese chest
	    Dictionary<int, int> copiedItemsInChest = new Dictionary<int, int>(build_Chest.itemsInChest);
	    foreach (KeyValuePair<int, int> item in copiedItemsInChest) {
		    ItemInfo itemToCraft = ItemList.instance.itemList[item.Key];
		    
		    // Añadir item al chest
		    build_Chest.AddItemToChest(itemToCraft.itemID, InventoryManager.instance.itemsInInv[itemToCraft.itemID]);

		    // Quitarlo del inventario
		    InventoryManager.instance.RemoveItemFromInv(itemToCraft, InventoryManager.instance.itemsInInv[itemToCraft.itemID],true);

	    }

	    UpdateChestPanel();
	    
	    InventoryManager.instance.UpdateInv();
	    InventoryManager.instance.UpdateInvCategories();
    }

}

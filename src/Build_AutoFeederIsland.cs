/*
 * Holds one stack of food taken from the player. While the feeder is placed, it uses one unit per
 * feed interval to apply that food's effect, energy and stamina to the player, but only when the
 * player is on the island stored in biomeIndex. TryEnterFood is the interaction entry point. It
 * compares the selected hotbar item with the stored item and routes to add, remove, swap or
 * top-up. Each route either moves the whole inventory stack at once or opens the shared splitting
 * menu and finishes in a matching callback that reads the chosen quantity. itemToFeedInfo and
 * currQuantity are the state that Update, SaveData, LoadData, UpdateKeyTips and DropItemsFromBreak
 * all read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TelviVel.FirstPersonController;
using UnityEngine;
using UnityEngine.Events;

public class Build_AutoFeederIsland : MonoBehaviour
{
	private void Start()
	{
		// Pushes the inspector radius into the range display component.
		this.build_RangeConfig.radius = this.radius;
		// Only the first feed interval is jittered: with the default timeToFeed of 2 it lands
		// between 1.6 and 2.4 seconds, while Update resets every later interval to exactly
		// timeToFeed.
		this._timeToFeed = this.timeToFeed * UnityEngine.Random.Range(0.8f, 1.2f);
	}

	public void SetBiome()
	{
		// A value other than -1 comes from LoadData, so a loaded feeder keeps its saved island and
		// only a fresh one takes the island the player is on now.
		if (this.biomeIndex == -1)
		{
			this.biomeIndex = IslandsManager.instance.currIsleIndex;
		}
	}

	public void TryEnterFood()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		// With no hotbar slot selected there is nothing to compare against, so the feeder only
		// plays the cancel feedback.
		if (InventoryManager.instance.selectedHotbarSlot == null)
		{
			AudioManager2.instance.PlaySound("Cancel");
			this.doSimpleTween.Tween();
			return;
		}
		ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
		// The branches below are checked in order and the first match wins; UpdateKeyTips uses the
		// same order, so the shown hint names the action this method will take.
		if (itemInfo != null && itemInfo.isFood && this.itemToFeedInfo == null)
		{
			this.TryEnterItem_AddItem(itemInfo);
			return;
		}
		// An empty hand or a non-food item while the feeder holds something means take the food
		// out.
		if ((itemInfo == null && this.itemToFeedInfo != null) || (itemInfo != null && !itemInfo.isFood && this.itemToFeedInfo != null))
		{
			this.TryRemoveItem_RemoveItem();
			return;
		}
		if (itemInfo != null && itemInfo.isFood && this.itemToFeedInfo != null && itemInfo != this.itemToFeedInfo)
		{
			this.TryChangeItem_SwapItem(itemInfo);
			return;
		}
		if (itemInfo != null && this.itemToFeedInfo != null && itemInfo == this.itemToFeedInfo)
		{
			this.TryAddMoreItem_AddMoreItem(itemInfo);
			return;
		}
		// Reached, for example, when the hand holds a non-food item or nothing and the feeder is
		// empty.
		AudioManager2.instance.PlaySound("Cancel");
		this.doSimpleTween.Tween();
	}

	private void TryEnterItem_AddItem(ItemInfo _itemInHand)
	{
		// Holding Quick Stack, or owning exactly one, moves the whole inventory count without
		// asking; otherwise the splitting menu decides how many.
		if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack", false) || InventoryManager.instance.itemsInInv[_itemInHand.itemID] == 1)
		{
			AudioManager2.instance.PlaySound("Build_Hit");
			this.itemToFeedInfo = _itemInHand;
			// The quantity is read before removal, so with 7 in the inventory currQuantity becomes
			// 7 and the inventory drops to 0.
			this.currQuantity = InventoryManager.instance.itemsInInv[_itemInHand.itemID];
			InventoryManager.instance.RemoveItemFromInv(this.itemToFeedInfo, this.currQuantity, true);
			this.Update_EnableItem();
			return;
		}
		UI_SplittingMenu.instance.ToggleMenu(true, true);
		UI_SplittingMenu.instance.SetupSlider(_itemInHand.itemIcon, (float)InventoryManager.instance.itemsInInv[_itemInHand.itemID]);
		UI_SplittingMenu.instance.onAcceptEvent.AddListener(new UnityAction(this.EnterItemFromSplit_AddItem));
		// The item is remembered in splitItemInfo because the accept callback runs later and
		// receives no arguments.
		this.splitItemInfo = _itemInHand;
		AudioManager2.instance.PlaySound("Inv_ChangeCategory");
		UI_Tooltip_Item.instance.ToggleState(false);
	}

	private void EnterItemFromSplit_AddItem()
	{
		AudioManager2.instance.PlaySound("Build_Hit");
		this.itemToFeedInfo = this.splitItemInfo;
		// The slider was set up with the full inventory count as its maximum: if the player owns 7
		// and accepts 3, the feeder stores 3 and 4 stay in the inventory.
		this.currQuantity = UI_SplittingMenu.instance.GetStackQuantity();
		InventoryManager.instance.RemoveItemFromInv(this.itemToFeedInfo, this.currQuantity, true);
		this.Update_EnableItem();
	}

	private void Update_EnableItem()
	{
		this.doSimpleTween.Tween();
		// The spinning display runs whenever the feeder holds food and is turned off when it
		// empties.
		this.rotateCube.enabled = true;
		this.UpdateKeyTips();
	}

	private void TryRemoveItem_RemoveItem()
	{
		// This checks the player's inventory count of the stored item, not the amount inside the
		// feeder.
		if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack", false) || InventoryManager.instance.itemsInInv[this.itemToFeedInfo.itemID] == 1)
		{
			AudioManager2.instance.PlaySound("Build_Hit");
			InventoryManager.instance.AddItemToInv_ToTotal(this.itemToFeedInfo, this.currQuantity, true);
			InventoryManager.instance.EquipItemFromScript(this.itemToFeedInfo);
			this.itemToFeedInfo = null;
			this.currQuantity = 0;
			this.doSimpleTween.Tween();
			this.rotateCube.enabled = false;
			this.UpdateKeyTips();
			UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
			return;
		}
		UI_SplittingMenu.instance.ToggleMenu(true, true);
		// The slider maximum here is the amount inside the feeder rather than the inventory count.
		UI_SplittingMenu.instance.SetupSlider(this.itemToFeedInfo.itemIcon, (float)this.currQuantity);
		UI_SplittingMenu.instance.onAcceptEvent.AddListener(new UnityAction(this.RemoveItemFromSplit_RemoveItem));
		AudioManager2.instance.PlaySound("Inv_ChangeCategory");
		UI_Tooltip_Item.instance.ToggleState(false);
	}

	private void RemoveItemFromSplit_RemoveItem()
	{
		AudioManager2.instance.PlaySound("Build_Hit");
		int stackQuantity = UI_SplittingMenu.instance.GetStackQuantity();
		InventoryManager.instance.AddItemToInv_ToTotal(this.itemToFeedInfo, stackQuantity, true);
		InventoryManager.instance.EquipItemFromScript(this.itemToFeedInfo);
		// A partial removal subtracts the chosen amount: with 10 stored and 4 taken, 6 remain;
		// taking all 10 reaches 0 and clears the feeder like a full removal.
		this.currQuantity -= stackQuantity;
		if (this.currQuantity <= 0)
		{
			this.itemToFeedInfo = null;
			this.currQuantity = 0;
			this.doSimpleTween.Tween();
			this.rotateCube.enabled = false;
			this.UpdateKeyTips();
			UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
		}
	}

	private void TryChangeItem_SwapItem(ItemInfo _itemInHand)
	{
		if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack", false) || InventoryManager.instance.itemsInInv[_itemInHand.itemID] == 1)
		{
			AudioManager2.instance.PlaySound("Build_Hit");
			// The old stack goes back to the inventory in full before the new item is loaded, so
			// the previous food is returned in a swap.
			InventoryManager.instance.AddItemToInv_ToTotal(this.itemToFeedInfo, this.currQuantity, true);
			InventoryManager.instance.EquipItemFromScript(this.itemToFeedInfo);
			this.itemToFeedInfo = _itemInHand;
			this.currQuantity = InventoryManager.instance.itemsInInv[_itemInHand.itemID];
			InventoryManager.instance.RemoveItemFromInv(this.itemToFeedInfo, this.currQuantity, true);
			this.doSimpleTween.Tween();
			this.rotateCube.enabled = true;
			this.UpdateKeyTips();
			return;
		}
		UI_SplittingMenu.instance.ToggleMenu(true, true);
		UI_SplittingMenu.instance.SetupSlider(_itemInHand.itemIcon, (float)InventoryManager.instance.itemsInInv[_itemInHand.itemID]);
		UI_SplittingMenu.instance.onAcceptEvent.AddListener(new UnityAction(this.ChangeItemFromSplit_SwapItem));
		this.splitItemInfo = _itemInHand;
		AudioManager2.instance.PlaySound("Inv_ChangeCategory");
		UI_Tooltip_Item.instance.ToggleState(false);
	}

	private void ChangeItemFromSplit_SwapItem()
	{
		AudioManager2.instance.PlaySound("Build_Hit");
		// The old stack is returned before the chosen quantity is read and the new item removed,
		// matching the order of the quick-swap path.
		InventoryManager.instance.AddItemToInv_ToTotal(this.itemToFeedInfo, this.currQuantity, true);
		InventoryManager.instance.EquipItemFromScript(this.itemToFeedInfo);
		int stackQuantity = UI_SplittingMenu.instance.GetStackQuantity();
		this.itemToFeedInfo = this.splitItemInfo;
		this.currQuantity = stackQuantity;
		InventoryManager.instance.RemoveItemFromInv(this.itemToFeedInfo, this.currQuantity, true);
		this.doSimpleTween.Tween();
		this.rotateCube.enabled = true;
		this.UpdateKeyTips();
	}

	private void TryAddMoreItem_AddMoreItem(ItemInfo _itemInHand)
	{
		if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack", false) || InventoryManager.instance.itemsInInv[_itemInHand.itemID] == 1)
		{
			AudioManager2.instance.PlaySound("Build_Hit");
			this.itemToFeedInfo = _itemInHand;
			int num = InventoryManager.instance.itemsInInv[_itemInHand.itemID];
			// Adds to the existing count instead of replacing it: 5 stored plus 3 in the inventory
			// gives 8 stored.
			this.currQuantity += num;
			InventoryManager.instance.RemoveItemFromInv(this.itemToFeedInfo, num, true);
			this.doSimpleTween.Tween();
			this.UpdateKeyTips();
			return;
		}
		UI_SplittingMenu.instance.ToggleMenu(true, true);
		UI_SplittingMenu.instance.SetupSlider(_itemInHand.itemIcon, (float)InventoryManager.instance.itemsInInv[_itemInHand.itemID]);
		UI_SplittingMenu.instance.onAcceptEvent.AddListener(new UnityAction(this.AddMoreItemFromSplit_AddMoreItem));
		this.splitItemInfo = _itemInHand;
		AudioManager2.instance.PlaySound("Inv_ChangeCategory");
		UI_Tooltip_Item.instance.ToggleState(false);
	}

	private void AddMoreItemFromSplit_AddMoreItem()
	{
		AudioManager2.instance.PlaySound("Build_Hit");
		this.itemToFeedInfo = this.splitItemInfo;
		int stackQuantity = UI_SplittingMenu.instance.GetStackQuantity();
		// Same accumulation as the quick path, but with the amount picked in the splitting menu.
		this.currQuantity += stackQuantity;
		InventoryManager.instance.RemoveItemFromInv(this.itemToFeedInfo, stackQuantity, true);
		this.doSimpleTween.Tween();
		this.UpdateKeyTips();
	}

	private void Update()
	{
		// The timer only runs while the feeder is placed and holds food, so it pauses rather than
		// resets when empty.
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		if (this.itemToFeedInfo == null)
		{
			return;
		}
		this._timeToFeed -= Time.deltaTime;
		if (this._timeToFeed <= 0f)
		{
			this._timeToFeed = this.timeToFeed;
			// The supplier refill runs on every elapsed interval, even when the player is on
			// another island, so stock can grow while no food is used.
			this.CheckForResourceInSupplier();
			// One unit is used only when the player is on the feeder's island and the item can be
			// used right now: consumables must pass Can_Eat, potions must pass Can_DrinkPotion,
			// and other item types are never fed.
			if (IslandsManager.instance.currIsleIndex == this.biomeIndex && ((this.itemToFeedInfo.itemType == ItemInfo.ItemType.Consumable && this.itemToFeedInfo.Can_Eat()) || (this.itemToFeedInfo.itemType == ItemInfo.ItemType.Potion && this.itemToFeedInfo.Can_DrinkPotion())))
			{
				StatusManager.instance.AddEffect(this.itemToFeedInfo.effectID, this.itemToFeedInfo, false);
				if (this.itemToFeedInfo.foodEnergy != 0f)
				{
					PlayerGarden.instance.AddStat_Energy(this.itemToFeedInfo.foodEnergy);
				}
				if (this.itemToFeedInfo.foodStamina != 0f)
				{
					PlayerGarden.instance.AddStat_Stamina(this.itemToFeedInfo.foodStamina);
				}
				this.currQuantity--;
				// When the last unit is used the stored item is cleared, which stops this timer
				// branch in later frames.
				if (this.currQuantity <= 0)
				{
					this.itemToFeedInfo = null;
					this.rotateCube.enabled = false;
					UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
				}
				this.sfx_GiveFood.Play();
				this.doSimpleTween.Tween();
			}
		}
	}

	private void CheckForResourceInSupplier()
	{
		// Searches colliders on the Build layer within 15 units, then also requires the feeder to
		// sit inside that supplier's own pickup radius.
		foreach (Collider collider in Physics.OverlapSphere(base.transform.position, 15f, LayerMask.GetMask(new string[]
		{
			"Build"
		})))
		{
			Build_Supplier component = collider.GetComponent<Build_Supplier>();
			if (component != null && Vector3.Distance(base.transform.position, component.transform.position) < component.radiusToPicItems)
			{
				int num = component.chest.TryGetQuantityFromItem(this.itemToFeedInfo.itemID);
				// Only stock above one is taken, leaving a single unit in the chest: with 5 in the
				// chest, 4 are requested, and the count the chest reports removing is added to
				// currQuantity.
				if (num > 1)
				{
					int num2 = component.chest.RemoveItemFromChest(this.itemToFeedInfo.itemID, num - 1);
					this.currQuantity += num2;
					component.ItemSupplied();
					// Stops at the first supplier that provided items, so at most one supplier is
					// drawn from per interval.
					return;
				}
			}
		}
	}

	public void SaveData()
	{
		// Keys are prefixed with the build's name and ID so several feeders can share one save
		// file.
		this.gardenItem.es3File.Save<int>(string.Concat(new string[]
		{
			this.gardenItem.IG_NAME,
			this.gardenItem.IG_BUILD_ID.ToString(),
			"build_AutoFeeder_biomeIndex"
		}), this.biomeIndex);
		if (this.itemToFeedInfo != null)
		{
			this.gardenItem.es3File.Save<int>(string.Concat(new string[]
			{
				this.gardenItem.IG_NAME,
				this.gardenItem.IG_BUILD_ID.ToString(),
				"build_AutoFeeder_itemID"
			}), this.itemToFeedInfo.itemID);
			this.gardenItem.es3File.Save<int>(string.Concat(new string[]
			{
				this.gardenItem.IG_NAME,
				this.gardenItem.IG_BUILD_ID.ToString(),
				"build_AutoFeeder_currQuantity"
			}), this.currQuantity);
			return;
		}
		// Deleting the item keys when the feeder is empty makes LoadData's KeyExists check leave
		// it empty on the next load.
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_itemID");
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_currQuantity");
	}

	public void LoadData()
	{
		this.biomeIndex = this.gardenItem.es3File.Load<int>(string.Concat(new string[]
		{
			this.gardenItem.IG_NAME,
			this.gardenItem.IG_BUILD_ID.ToString(),
			"build_AutoFeeder_biomeIndex"
		}));
		if (this.gardenItem.es3File.KeyExists(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_itemID"))
		{
			int num = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_itemID");
			// The saved ID is used directly as an index into the item list.
			this.itemToFeedInfo = ItemList.instance.itemList[num];
			this.currQuantity = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_AutoFeeder_currQuantity");
			// Restores the spinning display that the add paths would otherwise have started.
			this.rotateCube.enabled = true;
		}
	}

	public void UpdateKeyTips()
	{
		// Shows the feeder's panel whenever it holds food, before the hint is chosen.
		if (this.itemToFeedInfo != null)
		{
			UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_AutoFeederIsland(this.gardenItem, this);
		}
		if (InventoryManager.instance.selectedHotbarSlot == null)
		{
			this.interactable.interactHint = "";
			return;
		}
		ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
		if (itemInfo != null && itemInfo.isFood && this.itemToFeedInfo == null)
		{
			string translation_TermIfNull = LocalizationManager.GetTranslation_TermIfNull("Actions/Give food", "Give food");
			this.interactable.interactHint = translation_TermIfNull;
			return;
		}
		if ((itemInfo == null && this.itemToFeedInfo != null) || (itemInfo != null && !itemInfo.isFood && this.itemToFeedInfo != null))
		{
			string translation_TermIfNull2 = LocalizationManager.GetTranslation_TermIfNull("Actions/Take out food", "Take out food");
			this.interactable.interactHint = translation_TermIfNull2;
			return;
		}
		if (itemInfo != null && itemInfo.isFood && this.itemToFeedInfo != null && itemInfo != this.itemToFeedInfo)
		{
			string translation_TermIfNull3 = LocalizationManager.GetTranslation_TermIfNull("Actions/Swap food", "Swap food");
			this.interactable.interactHint = translation_TermIfNull3;
			return;
		}
		if (itemInfo != null && this.itemToFeedInfo != null && itemInfo == this.itemToFeedInfo)
		{
			string translation_TermIfNull4 = LocalizationManager.GetTranslation_TermIfNull("Actions/Add food", "Add food");
			this.interactable.interactHint = translation_TermIfNull4;
			return;
		}
		// Empty hint for the cases where TryEnterFood would only play the cancel feedback.
		this.interactable.interactHint = "";
	}

	public void HideViewPanel()
	{
		UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
	}

	public void DropItemsFromBreak()
	{
		if (this.itemToFeedInfo != null)
		{
			// Hands back whatever is stored, so breaking the build does not destroy the food.
			InventoryManager.instance.AddItemToInv(this.itemToFeedInfo, this.currQuantity, true);
		}
	}

	public int biomeIndex = -1;

	public float timeToFeed = 2f;

	private float _timeToFeed;

	public LayerMask playerMask;

	public ItemInfo itemToFeedInfo;

	public int currQuantity;

	public float radius = 5f;

	public DoSimpleTween doSimpleTween;

	public GardenItem gardenItem;

	public Interactable interactable;

	public AudioSource sfx_GiveFood;

	public rotateCube rotateCube;

	public Build_RangeConfig build_RangeConfig;

	private ItemInfo splitItemInfo;
}

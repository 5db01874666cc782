/*
 * Converts stored creature items into souls and bones over time. The player loads items through
 * TryEnterItem, either directly or via the splitting menu callbacks. When empty, the cauldron
 * instead polls nearby Build_Supplier chests on each timer expiry and pulls a batch itself.
 * itemInBuild and currQuantity are the shared state. Update spends one unit per timeToClone cycle
 * through UseItem, and SaveData, LoadData, UpdateKeyTips and DropItemsFromBreak all read the same
 * pair. Unlike the offerings cauldron, Update does not wait for the GardenItem to be placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

// Token: 0x0200023A RID: 570
public class Build_CauldronSpirits : MonoBehaviour
{
	// Token: 0x06001710 RID: 5904 RVA: 0x0009D951 File Offset: 0x0009BB51
	private void Start()
	{
		// The first wait is 75 to 100 percent of timeToClone, so cauldrons built together do not
		// all fire on the same frame.
		this._timeToClone = this.timeToClone * UnityEngine.Random.Range(0.75f, 1f);
	}

	// Token: 0x06001711 RID: 5905 RVA: 0x0009D97C File Offset: 0x0009BB7C
	private void Update()
	{
		// While empty, the same timer serves as the polling interval for suppliers. With the
		// default 2 s, CheckForItem runs once every 2 seconds.
		if (this.currQuantity <= 0)
		{
			this.ResetWorkingAnim();
			this._timeToClone -= Time.deltaTime;
			if (this._timeToClone <= 0f)
			{
				this._timeToClone = this.timeToClone;
				this.CheckForItem();
				return;
			}
		}
		else
		{
			this.DoWorkingAnim();
			this._timeToClone -= Time.deltaTime;
			if (this._timeToClone <= 0f)
			{
				this._timeToClone = this.timeToClone;
				// Each cycle yields 2 souls and 1 bone for one stored unit. For example, 5 units
				// at 2 s give 10 souls and 5 bones over about 10 seconds.
				ItemList.instance.SpawnItemPrefab(this.soulInfo, base.transform.position, 2);
				ItemList.instance.SpawnItemPrefab(this.boneInfo, base.transform.position, 1);
				this.UseItem();
				this.doSimpleTween.Tween();
			}
		}
	}

	// Token: 0x06001712 RID: 5906 RVA: 0x0009DA62 File Offset: 0x0009BC62
	private void ResetWorkingAnim()
	{
		LeanTween.cancel(this.wobbleTrans.gameObject);
		this.wobbleTrans.localScale = Vector3.one;
	}

	// Token: 0x06001713 RID: 5907 RVA: 0x0009DA80 File Offset: 0x0009BC80
	private void DoWorkingAnim()
	{
		if (LeanTween.isTweening(this.wobbleTrans.gameObject))
		{
			return;
		}
		// The scale pulse is shallower than in the offerings cauldron (0.95/1.05). Each leg lasts
		// about 0.55 to 0.75 s.
		LeanTween.scale(this.wobbleTrans.gameObject, new Vector3(0.95f, 1.05f, 0.95f), 0.65f * UnityEngine.Random.Range(0.85f, 1.15f)).setLoopPingPong().setEase(this.workingCurve);
	}

	// Token: 0x06001714 RID: 5908 RVA: 0x0009DABC File Offset: 0x0009BCBC
	private void CheckForItem()
	{
		// A fixed 15-unit sphere on the "Build" layer finds candidates. Each supplier must then
		// also lie inside its own radiusToPicItems.
		foreach (Collider collider in Physics.OverlapSphere(base.transform.position, 15f, LayerMask.GetMask(new string[]
		{
			"Build"
		})))
		{
			Build_Supplier component = collider.GetComponent<Build_Supplier>();
			if (component != null && Vector3.Distance(base.transform.position, component.transform.position) < component.radiusToPicItems)

			{
                // A creature from the chest is adopted only when the chest holds more than one of
                // it.
                if (this.itemInBuild == null)
                {
                    ItemInfo itemInfo = component.chest.TryGetCreatureFromSupplier();
                    if(itemInfo != null)
                    {
						if(component.chest.TryGetQuantityFromItem(itemInfo.itemID) > 1)
                        {
							this.itemInBuild = itemInfo;
						}
                    }
                }
				if (this.itemInBuild != null)
				{
					int num = component.chest.TryGetQuantityFromItem(this.itemInBuild.itemID);
					// At most 6 are counted and one is always left in the chest. For example, 10
					// in stock becomes 6, so 5 are taken; 3 in stock means 2 are taken.
					if (num > 1)
					{
						if (num > 6)
						{
							num = 6;
						}
						int num2 = component.chest.RemoveItemFromChest(this.itemInBuild.itemID, num - 1);
						// The amount added is what RemoveItemFromChest reports, not the requested
						// num - 1.
						this.currQuantity += num2;
						component.ItemSupplied();
						// The search stops at the first supplier that gave items; later colliders
						// are not visited.
						return;
					}
				}

			}
		}
		return;
	}

	// Token: 0x06001715 RID: 5909 RVA: 0x0009DC0E File Offset: 0x0009BE0E
	public void UseItem()
	{
		// Spends one unit. At zero the cauldron forgets its item and asks to hide its panel.
		this.currQuantity--;
		if (this.currQuantity <= 0)
		{
			this.currQuantity = 0;
            this.itemInBuild = null;
            HideViewPanel();
        }
	}

	// Token: 0x06001716 RID: 5910 RVA: 0x0009DC34 File Offset: 0x0009BE34
	public void TryEnterItem()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		if (InventoryManager.instance.selectedHotbarSlot == null)
		{
			AudioManager2.instance.PlaySound("Cancel");
			this.doSimpleTween.Tween();
			return;
		}
		ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
		if (itemInfo != null)
		{
            if (itemInfo.canBeCloned)
            {
                // Loading a different cloneable item first returns every unit inside to the
                // inventory, so the cauldron never holds two kinds.
                if (this.currQuantity >= 1 && this.itemInBuild != null && this.itemInBuild.itemID != itemInfo.itemID)
                {
                    // A different item swaps in: the units inside go back to the inventory first.
                    InventoryManager.instance.AddItemToInv(this.itemInBuild, this.currQuantity, true);
                    this.currQuantity = 0;
                }
                // Quick Stack, or an inventory holding exactly one, moves the whole inventory
                // stack without the splitting menu.
                if(CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[itemInfo.itemID] == 1)
                {

                    if (this.currQuantity == 0)
                    {
                        // When empty, the stack becomes the new quantity; otherwise it is added to
                        // what is already inside.
                        this.currQuantity = InventoryManager.instance.itemsInInv[itemInfo.itemID];
                        InventoryManager.instance.RemoveItemFromInv(itemInfo, this.currQuantity, true);
                    }
                    else
                    {
                        int num = InventoryManager.instance.itemsInInv[itemInfo.itemID];
                        this.currQuantity += num;
                        InventoryManager.instance.RemoveItemFromInv(itemInfo, num, true);
                    }
                    this.itemInBuild = itemInfo;
                    AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
                    this.doSimpleTween.Tween();
                    this.UpdateKeyTips();
                    return;
                }
                // itemInBuild is set before the player confirms, because AddQuantityFromSplit_Item
                // reads it when the menu is accepted. The slider's maximum is the inventory count.
                this.itemInBuild = itemInfo;
                UI_SplittingMenu.instance.ToggleMenu(true, true);
                UI_SplittingMenu.instance.SetupSlider(itemInfo.itemIcon, InventoryManager.instance.itemsInInv[itemInfo.itemID]);
                UI_SplittingMenu.instance.onAcceptEvent.AddListener(new UnityEngine.Events.UnityAction(this.AddQuantityFromSplit_Item));
                AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                UI_Tooltip_Item.instance.ToggleState(false);
                return;
            }
            // Holding a non-cloneable item (or nothing cloneable) takes units back out, but only
            // when something is inside.
            if (this.currQuantity >= 1)
			{

                // With Quick Stack or a single unit, everything returns to the inventory and the
                // item is equipped.
                if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || this.currQuantity == 1)
                {
                    InventoryManager.instance.AddItemToInv(this.itemInBuild, this.currQuantity, true);
                    InventoryManager.instance.EquipItemFromScript(this.itemInBuild);
                    this.currQuantity = 0;
                    this.itemInBuild = null;
                    AudioManager2.instance.PlaySound("Build_Hit");
                    this.doSimpleTween.Tween();
                    this.UpdateKeyTips();
                    return;
                }

                // Otherwise the splitting menu opens with its slider capped at the stored
                // quantity, and the removal callback is attached.
                UI_SplittingMenu.instance.ToggleMenu(true, true);
                UI_SplittingMenu.instance.SetupSlider(this.itemInBuild.itemIcon, this.currQuantity);
                UI_SplittingMenu.instance.onAcceptEvent.AddListener(new UnityEngine.Events.UnityAction(this.RemoveQuantityFromSplit_Item));
                AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                UI_Tooltip_Item.instance.ToggleState(false);
                return;
            }
			AudioManager2.instance.PlaySound("Cancel");
			this.doSimpleTween.Tween();
			return;
		}
		AudioManager2.instance.PlaySound("Cancel");
		this.doSimpleTween.Tween();
		return;
	}

	// Token: 0x06001717 RID: 5911 RVA: 0x0009DF50 File Offset: 0x0009C150
	private void AddQuantityFromSplit_Item()
	{
        if(this.currQuantity == 0)
        {
            // The chosen quantity leaves the inventory. Both branches add the same amount, the
            // first just starting from zero.
            this.currQuantity = UI_SplittingMenu.instance.GetStackQuantity();
            InventoryManager.instance.RemoveItemFromInv(this.itemInBuild, this.currQuantity, true);
        }
        else
        {
            int num = UI_SplittingMenu.instance.GetStackQuantity();
            this.currQuantity += num;
            InventoryManager.instance.RemoveItemFromInv(this.itemInBuild, num, true);
        }
		AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
		this.doSimpleTween.Tween();
		this.UpdateKeyTips();
	}

	// Token: 0x06001718 RID: 5912 RVA: 0x0009DFD0 File Offset: 0x0009C1D0
	private void RemoveQuantityFromSplit_Item()
	{
        
        // GetStackQuantity is read twice, once for the inventory and once for the subtraction, so
        // both use the menu's current value.
        InventoryManager.instance.AddItemToInv(this.itemInBuild, UI_SplittingMenu.instance.GetStackQuantity(), true);
        InventoryManager.instance.EquipItemFromScript(this.itemInBuild);
        this.currQuantity -= UI_SplittingMenu.instance.GetStackQuantity();
        AudioManager2.instance.PlaySound("Build_Hit");
        this.doSimpleTween.Tween();
        // The quantity is clamped to zero, and the item is cleared when the cauldron is emptied by
        // the split.
        if (this.currQuantity <= 0)
        {
            this.currQuantity = 0;
            this.itemInBuild = null;
        }
        this.UpdateKeyTips();
    }

	// Token: 0x06001719 RID: 5913 RVA: 0x0009E060 File Offset: 0x0009C260
	public void SaveData()
	{
		// Item and count are saved only together, keyed by build name and ID. An empty cauldron
		// deletes both keys.
		if (this.currQuantity >= 1)
		{
			this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronSpirits_currQuantity", this.currQuantity);
			this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronSpirits_itemInBuild", this.itemInBuild.itemID);
			return;
		}
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronSpirits_currQuantity");
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronSpirits_itemInBuild");
	}

	// Token: 0x0600171A RID: 5914 RVA: 0x0009E170 File Offset: 0x0009C370
	public void LoadData()
	{
		// A missing key yields 0, and then itemInBuild is not loaded at all.
		this.currQuantity = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronSpirits_currQuantity", 0);
		if (this.currQuantity >= 1)
		{
			int num = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronSpirits_itemInBuild");
			// The item is looked up by indexing itemList with the stored itemID.
			this.itemInBuild = ItemList.instance.itemList[num];
		}
	}

	// Token: 0x0600171B RID: 5915 RVA: 0x0009E25C File Offset: 0x0009C45C
	public void UpdateKeyTips()
	{
		// The info panel is opened only when an item is inside.
		if (this.itemInBuild != null)
		{
            UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_CauldronSpirits(gardenItem, this);
		}
		if (InventoryManager.instance.selectedHotbarSlot == null)
		{
			this.interactable.interactHint = "";
			return;
		}
		ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
		if (itemInfo != null)
		{
            if (itemInfo.canBeCloned)
            {
                if (this.currQuantity == 0)
                {
                    string translation_TermIfNull = LocalizationManager.GetTranslation_TermIfNull("Actions/Place", "Place");
                    // Item names are localized under "Items/" plus itemName, falling back to the
                    // raw name, giving hints like "Place" or "Add" followed by the name.
                    string translation_TermIfNull2 = LocalizationManager.GetTranslation_TermIfNull("Items/" + itemInfo.itemName, itemInfo.itemName);
                    this.interactable.interactHint = translation_TermIfNull + " " + translation_TermIfNull2;
                    return;
                }
                string translation_TermIfNull3 = LocalizationManager.GetTranslation_TermIfNull("Actions/Add", "Add");
                string translation_TermIfNull4 = LocalizationManager.GetTranslation_TermIfNull("Items/" + itemInfo.itemName, itemInfo.itemName);
                this.interactable.interactHint = translation_TermIfNull3 + " " + translation_TermIfNull4;
                return;
            }
			if (this.currQuantity >= 1)
			{

                    // The remove hint names the stored item, not the one held.
                    string translation_TermIfNull = LocalizationManager.GetTranslation_TermIfNull("Actions/Remove", "Remove");
                string translation_TermIfNull2 = LocalizationManager.GetTranslation_TermIfNull("Items/" + this.itemInBuild.itemName, this.itemInBuild.itemName);
                this.interactable.interactHint = translation_TermIfNull + " " + translation_TermIfNull2;
                return;
                
			}
			this.interactable.interactHint = "";
			return;
		}
		else
		{
			this.interactable.interactHint = "";
			return;
		}
	}

    public void HideViewPanel()
    {
        // The shared panel is switched off only when the player's current interactable is this
        // cauldron's, so a cauldron emptying on its own leaves another build's panel alone.
        if(InteractManager.instance.interactable == interactable)
        {
            UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
        }
    }    
    public void DropItemsFromBreak()
    {
        // Stored units go back into the player's inventory when the build is broken.
        if(this.currQuantity >= 1)
        {
            InventoryManager.instance.AddItemToInv(this.itemInBuild, this.currQuantity, true);
        }
    }

	// Token: 0x04001BDC RID: 7132
	[HideInInspector]
	public float _timeToClone;

	/// <summary>
	/// The stored item and its unit count. A count of 0 goes with a null item once emptied through
	/// UseItem or the removal paths.
	/// </summary>
	public ItemInfo itemInBuild;
	public int currQuantity;

    /// <summary>
    /// Seconds per cycle, used both for yields and for supplier polling.
    /// </summary>
    public float timeToClone = 2f;
	public ItemInfo boneInfo;
	public ItemInfo soulInfo;
	public DoSimpleTween doSimpleTween;

	// Token: 0x04001BE6 RID: 7142
	public Transform wobbleTrans;

	// Token: 0x04001BE7 RID: 7143
	public AnimationCurve workingCurve;

	// Token: 0x04001BE8 RID: 7144
	public GardenItem gardenItem;

	// Token: 0x04001BE9 RID: 7145
	public Interactable interactable;

	private float timeToSearchFuel;
}

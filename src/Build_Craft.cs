/*
 * Runs a crafting workbench that either crafts a fixed quantity of one recipe or crafts it
 * endlessly. In fixed mode all materials are taken from the player's inventory up front and
 * refunded for unfinished items on cancel or replacement. In infinite mode each cycle pulls its
 * materials from nearby supplier chests. Update counts _timeToCraft down every frame and, at zero,
 * produces a batch, reports it to CraftManager and refreshes the open menu if it shows this bench.
 * Nearby builds add extra recipes and chests, and removals wait one frame before re-checking.
 * SaveData and LoadData persist the current job per build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuataVo;
using UnityEngine;
using UnityEngine.Events;

public class Build_Craft : MonoBehaviour
{
	private void Start()
	{
		this.AddNormalRecipes();
	}

	/// <summary>
	/// Opens only for a placed build, and only when the required skill is owned or
	/// skillNeededToCraft is -1.
	/// </summary>
	public void OpenCraftMenu()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		if (this.skillNeededToCraft != -1)
		{
			if (!UpgradesData.instance.GetUpgrade_Bool(this.skillNeededToCraft))
			{
				return;
			}
		}
		this.doSimpleTween.Tween();
		CraftManager.instance.ToggleMenu(true, this);
		UI_ExtraBuildsPanelsManager.instance.ToggleOff_Craft(this);
	}

	/// <summary>
	/// Refunds the remaining materials without alerts before clearing the job, because ResetItem
	/// zeroes quantityToCraft, which the refund depends on.
	/// </summary>
	public void CancelCraftingItem()
	{
		AudioManager2.instance.PlaySound("Build_Craft_CancelCraft");
		this.ReturnItemsToPlayer(false);
		this.ResetItem();
	}

	/// <summary>
	/// Replaces any running job, refunding its remaining materials first. Each item takes
	/// secondsToCraft reduced by 15% per level of upgrade 3: with 10 s and level 2, 10 - 10*0.15*2
	/// = 7 s.
	/// </summary>
	public void SetItemToCraft(ItemInfo _itemInfo, int _quantity, bool _fromLoad = false)
	{
		if (this.currItem != null)
		{
			this.ReturnItemsToPlayer(true);
			AudioManager2.instance.PlaySound("Cancel");
		}
		this.infinite = false;
		this.currItem = _itemInfo;
		this.quantityToCraft = _quantity;
		this.timeToCraft = _itemInfo.secondsToCraft - _itemInfo.secondsToCraft * 0.15f * (float)UpgradesData.instance.GetUpgrade_Int(3);
		this._timeToCraft = this.timeToCraft;
		this.xpWhenCrafted = _itemInfo.xpWhenCrafted;
		this.onWorkEvent.Invoke();
		this.quantityToCraftString = ShortScale.ParseInt(this.quantityToCraft, ShortScale.Notation.LongScale, 10000, true);
		// When loading, materials are not removed again, since they were taken when the job was
		// first set.
		if (!_fromLoad)
		{
			this.UpdateKeyTips();
			// The whole batch is paid at once: a material needing 2 per item with quantity 5
			// removes 10.
			for (int i = 0; i < this.currItem.itemMaterialList.Length; i++)
			{
				InventoryManager.instance.RemoveItemFromInv(this.currItem.itemMaterialList[i].itemInfo, this.currItem.itemMaterialList[i].quantityNeeded * this.quantityToCraft, true);
			}
			InteractManager.instance.UpdateKeyTips();
		}
	}

	/// <summary>
	/// Infinite jobs take nothing from the inventory here. Each cycle is paid by
	/// WeHaveMaterialsInSuppliers, and ReturnItemsToPlayer refunds nothing for them.
	/// </summary>
	public void SetItemToCraft_Infinite(ItemInfo _itemInfo, bool _fromLoad = false)
	{
		if (this.currItem != null)
		{
			this.ReturnItemsToPlayer(true);
			AudioManager2.instance.PlaySound("Cancel");
		}
		this.infinite = true;
		this.currItem = _itemInfo;
		this.timeToCraft = _itemInfo.secondsToCraft - _itemInfo.secondsToCraft * 0.15f * (float)UpgradesData.instance.GetUpgrade_Int(3);
		this._timeToCraft = this.timeToCraft;
		this.xpWhenCrafted = _itemInfo.xpWhenCrafted;
		this.quantityToCraftString = global::I2.Loc.LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Infinite", "Infinite");
		this.onWorkEvent.Invoke();
		if (!_fromLoad)
		{
			this.UpdateKeyTips();
			// This call also removes the first cycle's materials from the chests when it succeeds,
			// but its result is not stored in isCraftingInInfinite here.
			if (!this.WeHaveMaterialsInSuppliers())
			{
				string translation_TermIfNull = global::I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/No near Suppliers!", "No near Suppliers!");
				InventoryManager.instance.AddChatlog(translation_TermIfNull, Color.red);
			}
		}
		InteractManager.instance.UpdateKeyTips();
	}

	/// <summary>
	/// isCraftingInInfinite and _timeToCraft are left as they are.
	/// </summary>
	public void ResetItem()
	{
		this.infinite = false;
		this.currItem = null;
		this.quantityToCraft = 0;
		this.timeToCraft = 0f;
		this.xpWhenCrafted = 0;
		this.onStopWorkEvent.Invoke();
	}

	/// <summary>
	/// While idle the wobble is cancelled and the scale restored every frame.
	/// </summary>
	private void Update()
	{
		if (this.currItem == null)
		{
			this.ResetWorkingAnim();
			return;
		}
		this.DoWorkingAnim();
		if (this.infinite)
		{
			// Until a cycle's materials are secured, the countdown does not run. A successful
			// supplier poll arms the next cycle.
			if (!this.isCraftingInInfinite)
			{
				this.timeToSearchForResources -= Time.deltaTime;
				if (this.timeToSearchForResources < 5f)
				{
					this.timeToSearchForResources = 5f;
					this.isCraftingInInfinite = this.WeHaveMaterialsInSuppliers();
					return;
				}
			}
			else
			{
				this._timeToCraft -= Time.deltaTime;
				if (this._timeToCraft <= 0f)
				{
					this._timeToCraft = this.timeToCraft;
					// Same output rules as SpawnCraftedItems, but nothing is decremented because
					// infinite jobs never end on their own.
					int num = this.currItem.quantityWhenCrafted;
					if (this.currItem.onlyCanCraftOnce)
					{
						InventoryManager.instance.AddItemToInv(this.currItem, num, true);
						this.DeletePinIfUniqueItem();
					}
					else
					{
						if (UpgradesData.instance.GetUpgrade_Bool(17) && !this.currItem.onlyCanCraftOnce && UnityEngine.Random.value < 0.1f * (float)UpgradesData.instance.GetUpgrade_Int(17))
						{
							num *= 2;
						}
						ItemList.instance.SpawnItemPrefab(this.currItem, base.transform.position, num);
						this.DeletePinIfUniqueItem();
					}
					AudioManager2.instance.PlaySound_Local("Build_FinishCraft", base.transform.position, 1f, 25f);
					this.doSimpleTween.Tween();
					CraftManager.instance.AddQuantityOfCraftedItems(this.currItem.itemID, num);
					if (CraftManager.instance.buildCraft == this)
					{
						CraftManager.instance.UpdateCraftingRecipes();
					}
					// The next cycle only starts if the suppliers can pay for it now. Otherwise
					// polling resumes.
					this.isCraftingInInfinite = this.WeHaveMaterialsInSuppliers();
				}
			}
			return;
		}
		// Fixed mode: each time the countdown reaches zero it restarts from the full time, and one
		// item is produced.
		this._timeToCraft -= Time.deltaTime;
		if (this._timeToCraft <= 0f)
		{
			this._timeToCraft = this.timeToCraft;
			this.quantityToCraft--;
			this.SpawnCraftedItems(1);
		}
	}

	/// <summary>
	/// Produces quantityWhenCrafted times _multQuantity items. Craft-once items go to the
	/// inventory. Others spawn at the bench and may double with chance 0.1 per level of upgrade 17,
	/// so level 3 gives 30%. The job ends when quantityToCraft is 0 or less.
	/// </summary>
	private void SpawnCraftedItems(int _multQuantity)
	{
		int num = this.currItem.quantityWhenCrafted * _multQuantity;
		if (this.currItem.onlyCanCraftOnce)
		{
			InventoryManager.instance.AddItemToInv(this.currItem, num, true);
			this.DeletePinIfUniqueItem();
		}
		else
		{
			if (UpgradesData.instance.GetUpgrade_Bool(17) && !this.currItem.onlyCanCraftOnce && UnityEngine.Random.value < 0.1f * (float)UpgradesData.instance.GetUpgrade_Int(17))
			{
				num *= 2;
			}
			ItemList.instance.SpawnItemPrefab(this.currItem, base.transform.position, num);
		}
		this.quantityToCraftString = ShortScale.ParseInt(this.quantityToCraft, ShortScale.Notation.LongScale, 10000, true);
		AudioManager2.instance.PlaySound_Local("Build_FinishCraft", base.transform.position, 1f, 25f);
		this.doSimpleTween.Tween();
		CraftManager.instance.AddQuantityOfCraftedItems(this.currItem.itemID, num);
		if (this.quantityToCraft <= 0)
		{
			this.ResetItem();
			this.UpdateKeyTips();
			UI_ExtraBuildsPanelsManager.instance.ToggleOff_Craft(this);
		}
		if (CraftManager.instance.buildCraft == this)
		{
			CraftManager.instance.UpdateCraftingRecipes();
		}
	}

	/// <summary>
	/// Removes the pinned recipe only when it is the sole pin and matches the item just crafted.
	/// </summary>
	private void DeletePinIfUniqueItem()
	{
		if (CraftManager.instance.pinRecipeParent.childCount == 1 && CraftManager.instance.pinRecipeParent.GetChild(0).GetComponent<UI_PinRecipe>().itemInfo == this.currItem)
		{
			UnityEngine.Object.Destroy(CraftManager.instance.pinRecipeParent.GetChild(0).gameObject);
			AudioManager2.instance.PlaySound("CraftMenu_PinRecipe_Off");
		}
	}

	private void ResetWorkingAnim()
	{
		LeanTween.cancel(this.wobbleTrans.gameObject);
		this.wobbleTrans.localScale = Vector3.one;
	}

	/// <summary>
	/// Starts a looping squash-and-stretch only if none is running. The duration is 0.65 s scaled
	/// by 0.85–1.15, between 0.5525 and 0.7475 s, so benches wobble out of step.
	/// </summary>
	private void DoWorkingAnim()
	{
		if (LeanTween.isTweening(this.wobbleTrans.gameObject))
		{
			return;
		}
		LeanTween.scale(this.wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 0.65f * UnityEngine.Random.Range(0.85f, 1.15f)).setLoopPingPong().setEase(this.workingCurve);
	}

	/// <summary>
	/// Each material must be held by a single chest with at least one more than needed. With 3
	/// needed, a chest must hold 4. Materials are removed only when every material found a chest,
	/// so a partial match takes nothing.
	/// </summary>
	private bool WeHaveMaterialsInSuppliers()
	{
		if (this.chestsNearList.Count == 0)
		{
			return false;
		}
		List<Vector3> list = new List<Vector3>();
		for (int i = 0; i < this.currItem.itemMaterialList.Length; i++)
		{
			for (int j = 0; j < this.chestsNearList.Count; j++)
			{
				if (this.chestsNearList[j].TryGetQuantityFromItem(this.currItem.itemMaterialList[i].itemInfo.itemID) >= this.currItem.itemMaterialList[i].quantityNeeded + 1)
				{
					// Packs item ID, chest index and quantity into the vector's x, y and z. They
					// are read back as ints below.
					list.Add(new Vector3((float)this.currItem.itemMaterialList[i].itemInfo.itemID, (float)j, (float)this.currItem.itemMaterialList[i].quantityNeeded));
					break;
				}
			}
		}
		// At most one entry is added per material, so reaching the material count means every
		// material was found.
		if (list.Count >= this.currItem.itemMaterialList.Length)
		{
			for (int k = 0; k < this.currItem.itemMaterialList.Length; k++)
			{
				int num = (int)list[k].x;
				int num2 = (int)list[k].y;
				int quantity = (int)list[k].z;
				this.chestsNearList[num2].RemoveItemFromChest(num, quantity);
			}
			return true;
		}
		return false;
	}

	public void ReturnItemsToPlayer(bool _showAlert = false)
	{
		if (this.infinite)
		{
			return;
		}
		if (this.quantityToCraft <= 0)
		{
			return;
		}
		// Refunds quantityNeeded times the items not yet crafted. With 2 per item and 3 left, 6
		// are returned.
		for (int i = 0; i < this.currItem.itemMaterialList.Length; i++)
		{
			ItemInfo.ItemMaterial itemMaterial = this.currItem.itemMaterialList[i];
			InventoryManager.instance.AddItemToInv(itemMaterial.itemInfo, itemMaterial.quantityNeeded * this.quantityToCraft, _showAlert);
		}
	}

	/// <summary>
	/// Needs artifact 6, and for an infinite job a secured cycle. It cuts the countdown by the
	/// artifact efficiency as a percentage of the item time, with a minimum of 0.5 s. For example,
	/// 8 s at efficiency 25 gives 2 s, while efficiency 2 gives 0.16, raised to 0.5.
	/// </summary>
	public void AccelerateCraftByHand()
	{
		if (this.currItem == null)
		{
			return;
		}
		if (ArtifactsManager.instance.GetArtifactTier(6) == -1)
		{
			return;
		}
		if (this.infinite && !this.isCraftingInInfinite)
		{
			return;
		}
		AudioManager2.instance.PlaySound("Build_AccelerateByHand");
		UnityEngine.Object.Instantiate<GameObject>(this.accelerateParticles, base.transform.position, this.accelerateParticles.transform.rotation);
		this.doSimpleTween.Tween();
		global::UnityEngine.Debug.Log(this.timeToCraft);
		global::UnityEngine.Debug.Log(0.01f * ArtifactsManager.instance.GetArtifactEfficiency(6));
		global::UnityEngine.Debug.Log(this.timeToCraft * (0.01f * ArtifactsManager.instance.GetArtifactEfficiency(6)));
		this._timeToCraft -= Mathf.Clamp(this.timeToCraft * (0.01f * ArtifactsManager.instance.GetArtifactEfficiency(6)), 0.5f, 99999f);
		SteamIntegration.instance.UnlockAchievement("No time to waste!", 83);
	}

	/// <summary>
	/// Cuts half of the item time, at least 0.5 s, and reports whether it applied.
	/// </summary>
	public bool DoAccelerate()
	{
		if (this.currItem == null)
		{
			return false;
		}
		if (this.infinite && !this.isCraftingInInfinite)
		{
			return false;
		}
		UnityEngine.Object.Instantiate<GameObject>(this.accelerateParticles, base.transform.position, this.accelerateParticles.transform.rotation);
		this.doSimpleTween.Tween();
		this._timeToCraft -= Mathf.Clamp(this.timeToCraft * 0.5f, 0.5f, 99999f);
		return true;
	}

	/// <summary>
	/// Subtracting the full item time drives the countdown to zero or below, so the next Update
	/// finishes the current item.
	/// </summary>
	public bool AccelerateByThrottle()
	{
		if (this.currItem == null)
		{
			return false;
		}
		if (this.infinite && !this.isCraftingInInfinite)
		{
			return false;
		}
		this.doSimpleTween.Tween();
		this._timeToCraft -= this.timeToCraft;
		return true;
	}

	/// <summary>
	/// Finishes up to _quantity items at once, capped by what remains. With 3 left and 5 requested,
	/// 3 are spawned and the job ends.
	/// </summary>
	public bool AccelerateCraftsQuantity(int _quantity)
	{
		if (this.currItem == null)
		{
			return false;
		}
		if (this.infinite && !this.isCraftingInInfinite)
		{
			return false;
		}
		int num = this.quantityToCraft;
		if (num >= _quantity)
		{
			num = _quantity;
		}
		this.quantityToCraft -= num;
		this.SpawnCraftedItems(num);
		return true;
	}

	/// <summary>
	/// Keys are prefixed with the build's name and ID so each bench has its own. An idle bench
	/// deletes them, so LoadData skips it. The countdown is not saved.
	/// </summary>
	public void SaveData()
	{
		if (this.currItem != null)
		{
			this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_CurrItemID", this.currItem.itemID);
			this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_QuantityToCraft", this.quantityToCraft);
			this.gardenItem.es3File.Save<bool>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_Infinite", this.infinite);
			this.gardenItem.es3File.Save<bool>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_IsCraftingInInfinite", this.isCraftingInInfinite);
			return;
		}
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_CurrItemID");
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_QuantityToCraft");
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_Infinite");
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_IsCraftingInInfinite");
	}

	/// <summary>
	/// Looks for the recipe in this bench's base list first, then falls back to ItemList indexed by
	/// the saved ID.
	/// </summary>
	public void LoadData()
	{
		if (!this.gardenItem.es3File.KeyExists(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_CurrItemID"))
		{
			return;
		}
		int num = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_CurrItemID");
		this.infinite = this.gardenItem.es3File.Load<bool>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_Infinite");
		this.quantityToCraft = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_QuantityToCraft");
		this.isCraftingInInfinite = this.gardenItem.es3File.Load<bool>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Craft_IsCraftingInInfinite", false);
		ItemInfo itemInfo = null;
		for (int i = 0; i < this.craftRecipesList.Length; i++)
		{
			if (this.craftRecipesList[i].itemID == num)
			{
				itemInfo = this.craftRecipesList[i];
				break;
			}
		}
		if (itemInfo == null)
		{
			itemInfo = ItemList.instance.itemList[num];
		}
		if (this.infinite)
		{
			this.SetItemToCraft_Infinite(itemInfo, true);
		}
		else
		{
			// quantityToCraft was just loaded, so it passes the saved count.
			this.SetItemToCraft(itemInfo, this.quantityToCraft, true);
		}
		// The countdown restarts at 75–100% of the full item time. For example, 8 s becomes 6–8 s.
		this._timeToCraft *= UnityEngine.Random.Range(0.75f, 1f);
	}

	public void UpdateKeyTips()
	{
		if (this.currItem != null)
		{
			UI_ExtraBuildsPanelsManager.instance.ToggleOn_Craft(this.gardenItem, this, this.quantityToCraftString, this.currItem.itemIcon);
		}
		// Hides the interact hint while the required skill is missing. The second hint appears
		// only during a job with artifact 6 owned.
		if (this.skillNeededToCraft != -1 && !UpgradesData.instance.GetUpgrade_Bool(this.skillNeededToCraft))
		{
			this.interactable.interactHint = "";
		}
		else
		{
			string interactHint = global::I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Interact", "Interact");
			this.interactable.interactHint = interactHint;
		}
		if (this.currItem == null || ArtifactsManager.instance.GetArtifactTier(6) == -1)
		{
			this.interactable.interactHint2 = "";
			return;
		}
		string interactHint2 = global::I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Accelerate craft", "Accelerate craft");
		this.interactable.interactHint2 = interactHint2;
	}

	public void HideCraftPanel()
	{
		UI_ExtraBuildsPanelsManager.instance.ToggleOff_Craft(this);
	}

	/// <summary>
	/// Merges the base recipes into the final list without duplicates.
	/// </summary>
	private void AddNormalRecipes()
	{
		for (int i = 0; i < this.craftRecipesList.Length; i++)
		{
			if (!this.finalCraftRecipesList.Contains(this.craftRecipesList[i]))
			{
				this.finalCraftRecipesList.Add(this.craftRecipesList[i]);
			}
		}
	}

	public void AddMoreRecipes(ItemInfo[] _newRecipes)
	{
		// Re-adding the base recipes first ensures they are present even if this runs before
		// Start.
		this.AddNormalRecipes();
		ItemInfo[] array = _newRecipes;
		for (int i = 0; i < array.Length; i++)
		{
			if (!this.finalCraftRecipesList.Contains(array[i]))
			{
				this.finalCraftRecipesList.Add(array[i]);
			}
		}
	}

	public void RemoveMoreRecipes(ItemInfo[] _newRecipes, GardenItemInfo _gardenItem)
	{
		base.StartCoroutine(this.DoRemoveMoreRecipes(_newRecipes, _gardenItem));
	}

	/// <summary>
	/// Waits a frame so a build destroyed this frame is no longer found. The extra recipes are kept
	/// if any build with the same GardenItemInfo is still within 2 units on the Build layer.
	/// </summary>
	private IEnumerator DoRemoveMoreRecipes(ItemInfo[] _newRecipes, GardenItemInfo _gardenItem)
	{
		yield return null;
		bool flag = false;
		Collider[] array = Physics.OverlapSphere(base.transform.position, 2f, LayerMask.GetMask(new string[]
		{
			"Build"
		}));
		for (int i = 0; i < array.Length; i++)
		{
			GardenItem[] components = array[i].GetComponents<GardenItem>();
			for (int j = 0; j < components.Length; j++)
			{
				if (components[j].gardenItemInfo == _gardenItem)
				{
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			foreach (ItemInfo item in _newRecipes)
			{
				this.finalCraftRecipesList.Remove(item);
			}
		}
	}

	/// <summary>
	/// Asks every nearby recipe-unlocking build other than this one to run UpdateWorkbenchRecipes.
	/// </summary>
	public void FindNearAddicionalRecipes()
	{
		Collider[] array = Physics.OverlapSphere(base.transform.position, 2f, LayerMask.GetMask(new string[]
		{
			"Build"
		}));
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].gameObject != base.gameObject)
			{
				Build_UnlockNearCrafts[] components = array[i].GetComponents<Build_UnlockNearCrafts>();
				for (int j = 0; j < components.Length; j++)
				{
					if (components[j] != null)
					{
						components[j].UpdateWorkbenchRecipes();
					}
				}
			}
		}
	}

	public bool IsBaseRecipe(ItemInfo _itemInfo)
	{
		for (int i = 0; i < this.craftRecipesList.Length; i++)
		{
			if (this.craftRecipesList[i] == _itemInfo)
			{
				return true;
			}
		}
		return false;
	}

	public void AddMoreChests(Build_Chest _chest)
	{
		if (!this.chestsNearList.Contains(_chest))
		{
			this.chestsNearList.Add(_chest);
		}
	}

	public void RemoveMoreChests(Build_Chest _chest)
	{
		base.StartCoroutine(this.DoRemoveMoreChests(_chest));
	}

	/// <summary>
	/// Removal of the chest is deferred by one frame.
	/// </summary>
	private IEnumerator DoRemoveMoreChests(Build_Chest _chest)
	{
		yield return null;
		this.chestsNearList.Remove(_chest);
	}

	/// <summary>
	/// Asks each supplier within 2 units to refresh its chest's inventories.
	/// </summary>
	public void FindNearAddicionalSupplier()
	{
		Collider[] array = Physics.OverlapSphere(base.transform.position, 2f, LayerMask.GetMask(new string[]
		{
			"Build"
		}));
		for (int i = 0; i < array.Length; i++)
		{
			Build_Supplier[] components = array[i].GetComponents<Build_Supplier>();
			for (int j = 0; j < components.Length; j++)
			{
				if (components[j] != null)
				{
					components[j].chest.UpdateChestInventories();
				}
			}
		}
	}

	public void OnDestroy()
	{
		// A final list longer than the base list means nearby builds added recipes, so they are
		// notified.
		if (this.finalCraftRecipesList.Count > this.craftRecipesList.Length)
		{
			this.FindNearAddicionalRecipes();
		}
	}

	public UnityEvent onWorkEvent;

	public UnityEvent onStopWorkEvent;

	[Space]
	public ItemInfo currItem;

	[HideInInspector]
	public string quantityToCraftString;

	public int quantityToCraft;

	[Space]
	public ItemInfo[] craftRecipesList;

	public List<ItemInfo> finalCraftRecipesList;

	/// <summary>
	/// timeToCraft is the full time per item after the upgrade reduction, and _timeToCraft is the
	/// running countdown.
	/// </summary>
	[HideInInspector]
	public float timeToCraft;

	[HideInInspector]
	public float _timeToCraft;

	private int xpWhenCrafted;

	public bool infinite;

	[Space]
	public AudioSource finishCraftingItem;

	public Transform wobbleTrans;

	public AnimationCurve workingCurve;

	public GameObject accelerateParticles;

	/// <summary>
	/// -1 means no skill is required.
	/// </summary>
	public int skillNeededToCraft = -1;

	public GardenItem gardenItem;

	public Interactable interactable;

	public DoSimpleTween doSimpleTween;

	/// <summary>
	/// The chests that infinite jobs draw materials from, each found by index in
	/// WeHaveMaterialsInSuppliers.
	/// </summary>
	public List<Build_Chest> chestsNearList;

	private float timeToSearchForResources;

	/// <summary>
	/// True while an infinite cycle's materials have been secured and its countdown may run.
	/// </summary>
	private bool isCraftingInInfinite;

	[HideInInspector]
	public GameObject targetGoesToThisItem;
}

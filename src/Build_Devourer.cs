/*
 * Runs a placed build that burns fuel to damage nearby resources and turns that damage into
 * spawned items. Update does nothing until gardenItem reports the object placed. While canWork is
 * false it polls nearby suppliers for fuel every 5 seconds; while canWork is true it counts down
 * to a coroutine hit pass. Fuel in currFuel enters and leaves through the player interaction
 * methods, the splitting-menu callbacks and supplier pulls, and the places that start or stop work
 * set canWork and the rotating part together. The hit pass adds to currStarProgress, and each time
 * that reaches totalStarProgress one item spawns and one fuel is spent.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using MyPooler;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

public class Build_Devourer : MonoBehaviour
{
	private void Start()
	{
		// Shares one radius with the range display so the shown range matches the sphere
		// DoDamageToResources searches.
		this.build_RangeConfig.radius = this.radius;
		// The first attack countdown uses the full interval, without the jitter that later
		// intervals get.
		this._timeToAttack = this.timeToAttack;
	}

	private void Update()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		if (!this.canWork)
		{
			// timeToSearchFuel starts at 0, so the first supplier check runs on the first placed
			// frame without work, then repeats every 5 seconds until fuel is found.
			this.timeToSearchFuel -= Time.deltaTime;
			if (this.timeToSearchFuel <= 0f)
			{
				this.timeToSearchFuel = 5f;
				this.CheckForFuel();
			}
			return;
		}
		this.Update_Searching();
	}

	private void CheckForFuel()
	{
		// Looks 15 units around this build on the Build layer, then keeps only suppliers whose own
		// pickup radius reaches this build.
		Collider[] array = Physics.OverlapSphere(base.transform.position, 15f, LayerMask.GetMask(new string[]
		{
			"Build"
		}));
		for (int i = 0; i < array.Length; i++)
		{
			Build_Supplier component = array[i].GetComponent<Build_Supplier>();
			if (component != null && Vector3.Distance(base.transform.position, component.transform.position) < component.radiusToPicItems)
			{
				int num = component.chest.TryGetQuantityFromItem(166);
				// Takes at most 10 and leaves one item in the chest: a chest holding 1 is skipped,
				// 5 gives 4, and 30 is capped to 11 and gives 10.
				if (num > 1)
				{
					if (num > 11)
					{
						num = 11;
					}
					int num2 = component.chest.RemoveItemFromChest(166, num - 1);
					// Adds the count RemoveItemFromChest reports as removed, not the requested
					// count.
					this.currFuel += num2;
					component.ItemSupplied();
					this.canWork = true;
					this.rotatePart.enabled = true;
					this.UpdateKeyTips();
					InteractManager.instance.UpdateKeyTips();
					this.doSimpleTween.Tween();
					AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
					// Stops after the first supplier that gives fuel.
					return;
				}
			}
		}
	}

	public void TryAddFuel()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		// Reads the inventory count of starInfo and moves at most 10 of it per call.
		int num = InventoryManager.instance.itemsInInv[this.starInfo.itemID];
		MonoBehaviour.print(num);
		if (num == 0)
		{
			return;
		}
		if (num > 10)
		{
			num = 10;
		}
		this.currFuel += num;
		InventoryManager.instance.RemoveItemFromInv(this.starInfo, num, true);
		this.canWork = true;
		this.rotatePart.enabled = true;
		AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
		this.doSimpleTween.Tween();
		this.UpdateKeyTips();
	}

	public void TryRemoveFuel()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		if (this.currFuel == 0)
		{
			return;
		}
		// Returns at most 10 per call, so 23 fuel takes three calls (10, 10, 3); work stops only
		// when the count reaches 0.
		int num = this.currFuel;
		if (num > 10)
		{
			num = 10;
		}
		InventoryManager.instance.AddItemToInv(this.starInfo, num, true, false);
		this.currFuel -= num;
		if (this.currFuel == 0)
		{
			this.canWork = false;
			this.rotatePart.enabled = false;
		}
		AudioManager2.instance.PlaySound("Build_Hit");
		this.doSimpleTween.Tween();
		this.UpdateKeyTips();
	}

	public void TryEnterFuel()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		// With no selected hotbar slot there is nothing to compare, so only the cancel feedback
		// plays.
		if (InventoryManager.instance.selectedHotbarSlot == null)
		{
			AudioManager2.instance.PlaySound("Cancel");
			this.doSimpleTween.Tween();
			return;
		}
		ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
		if (itemInfo != null)
		{
			// Holding the item with ID 166 adds fuel; holding anything else removes it.
			if (itemInfo.itemID == 166)
			{
				ItemInfo itemInfo2 = ItemList.instance.itemList[166];
				// Quick Stack, or a single item in the inventory, moves the whole stack at once;
				// otherwise the splitting menu picks the amount.
				if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[itemInfo.itemID] == 1)
				{
					// Both branches leave currFuel raised by the whole inventory count, since
					// assigning to 0 equals adding.
					if (this.currFuel == 0)
					{
						this.currFuel = InventoryManager.instance.itemsInInv[itemInfo.itemID];
						InventoryManager.instance.RemoveItemFromInv(itemInfo2, this.currFuel, true);
					}
					else
					{
						int num = InventoryManager.instance.itemsInInv[itemInfo.itemID];
						this.currFuel += num;
						InventoryManager.instance.RemoveItemFromInv(itemInfo2, num, true);
					}
					AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
					this.doSimpleTween.Tween();
					this.UpdateKeyTips();
					this.canWork = true;
					this.rotatePart.enabled = true;
					InteractManager.instance.UpdateKeyTips();
					return;
				}
				// The amount is chosen later: the slider is capped at the inventory count, and
				// accepting the menu calls AddQuantityFromSplit_Fuel.
				UI_SplittingMenu.instance.ToggleMenu(true, true);
				UI_SplittingMenu.instance.SetupSlider(itemInfo2.itemIcon, InventoryManager.instance.itemsInInv[itemInfo2.itemID]);
				UI_SplittingMenu.instance.onAcceptEvent.AddListener(new UnityAction(this.AddQuantityFromSplit_Fuel));
				AudioManager2.instance.PlaySound("Inv_ChangeCategory");
				UI_Tooltip_Item.instance.ToggleState(false);
				return;
			}
			else
			{
				if (this.currFuel >= 1)
				{
					ItemInfo itemInfo3 = ItemList.instance.itemList[166];
					// Quick Stack, or exactly one stored fuel, returns everything and equips the
					// returned item.
					if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || this.currFuel == 1)
					{
						InventoryManager.instance.AddItemToInv(itemInfo3, this.currFuel, true, false);
						InventoryManager.instance.EquipItemFromScript(itemInfo3);
						this.currFuel = 0;
						AudioManager2.instance.PlaySound("Build_Hit");
						this.doSimpleTween.Tween();
						this.UpdateKeyTips();
						return;
					}
					// The slider is capped at currFuel, and accepting the menu calls
					// RemoveQuantityFromSplit_Fuel.
					UI_SplittingMenu.instance.ToggleMenu(true, true);
					UI_SplittingMenu.instance.SetupSlider(itemInfo3.itemIcon, this.currFuel);
					UI_SplittingMenu.instance.onAcceptEvent.AddListener(new UnityAction(this.RemoveQuantityFromSplit_Fuel));
					AudioManager2.instance.PlaySound("Inv_ChangeCategory");
					UI_Tooltip_Item.instance.ToggleState(false);
					return;
				}
				AudioManager2.instance.PlaySound("Cancel");
				this.doSimpleTween.Tween();
				return;
			}
		}
		AudioManager2.instance.PlaySound("Cancel");
		this.doSimpleTween.Tween();
	}

	/// <summary>
	/// Callback for the add menu: moves the chosen quantity from the inventory into currFuel and
	/// starts work.
	/// </summary>
	private void AddQuantityFromSplit_Fuel()
	{
		ItemInfo itemInfo = ItemList.instance.itemList[166];
		if (this.currFuel == 0)
		{
			this.currFuel = UI_SplittingMenu.instance.GetStackQuantity();
			InventoryManager.instance.RemoveItemFromInv(itemInfo, this.currFuel, true);
		}
		else
		{
			int stackQuantity = UI_SplittingMenu.instance.GetStackQuantity();
			this.currFuel += stackQuantity;
			InventoryManager.instance.RemoveItemFromInv(itemInfo, stackQuantity, true);
		}
		AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
		this.doSimpleTween.Tween();
		this.UpdateKeyTips();
		this.canWork = true;
		this.rotatePart.enabled = true;
		InteractManager.instance.UpdateKeyTips();
	}

	/// <summary>
	/// Callback for the remove menu: reads the chosen quantity twice, once to give and once to
	/// subtract, then clamps currFuel at 0.
	/// </summary>
	private void RemoveQuantityFromSplit_Fuel()
	{
		ItemInfo itemInfo = ItemList.instance.itemList[166];
		InventoryManager.instance.AddItemToInv(itemInfo, UI_SplittingMenu.instance.GetStackQuantity(), true, false);
		InventoryManager.instance.EquipItemFromScript(itemInfo);
		this.currFuel -= UI_SplittingMenu.instance.GetStackQuantity();
		AudioManager2.instance.PlaySound("Build_Hit");
		this.doSimpleTween.Tween();
		if (this.currFuel < 0)
		{
			this.currFuel = 0;
		}
		this.UpdateKeyTips();
	}

	private void Update_Searching()
	{
		this._timeToAttack -= Time.deltaTime;
		if (this._timeToAttack <= 0f)
		{
			// Jitters each later interval by ±10%: with timeToAttack 10, the next pass comes 9 to
			// 11 seconds later.
			this._timeToAttack = this.timeToAttack * UnityEngine.Random.Range(0.9f, 1.1f);
			this.DamageResources();
		}
	}

	private void DamageResources()
	{
		base.StartCoroutine("DoDamageToResources");
	}

	private IEnumerator DoDamageToResources()
	{
		bool oneTime = true;
		// A pass hits at most the first 10 colliders in the sphere.
		Collider[] resourceColls = Physics.OverlapSphere(base.transform.position, this.radius, this.interactMask);
		int quantityMax = resourceColls.Length;
		if (quantityMax > 10)
		{
			quantityMax = 10;
		}
		for (int i = 0; i < quantityMax; i++)
		{
			if (resourceColls[i] != null)
			{
				TakeOutResource component = resourceColls[i].GetComponent<TakeOutResource>();
				if (component != null)
				{
					// Running out of fuel ends the pass and stops work until fuel is added again.
					if (this.currFuel >= 1)
					{
						if (component.TryTakeOut_Structure(component.health))
						{
							MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", component.transform.position, Quaternion.identity);
							this.doSimpleTween.Tween();
							// Progress grows by the resource's health as read after the hit.
							this.currStarProgress += component.health;
							// Only the first successful hit of a pass grows the ball to the
							// sphere's diameter and plays the attack sound.
							if (oneTime)
							{
								Vector3 toVector = new Vector3(this.radius * 2f, this.radius * 2f, this.radius * 2f);
								LeanTween.cancel(this.ballRadius.gameObject);
								LeanTween.scale(this.ballRadius.gameObject, toVector, 1f).setEase(LeanTweenType.easeInOutExpo);
								this.sfx_Attack.Play();
								oneTime = false;
							}
							// Reaching the total spawns one item and spends one fuel. Progress
							// then resets to 0, so overshoot is not carried: with a total of 100,
							// progress of 90 plus a hit of 30 gives one item and 0, not 20.
							if (this.currStarProgress >= this.totalStarProgress)
							{
								ItemList.instance.SpawnItemPrefab(this.darkStarInfo, this.spawnPoint.position, 1);
								this.currStarProgress = 0f;
								this.currFuel--;
							}
							// Spaces successful hits 0.25 seconds apart; a failed hit does not
							// wait.
							yield return new WaitForSeconds(0.25f);
						}
					}
					else
					{
						this.canWork = false;
						this.rotatePart.enabled = false;
						break;
					}
				}
			}
		}
		// After the pass, the ball holds for 2 seconds, then shrinks to zero over 2.5 seconds.
		yield return new WaitForSeconds(2f);
		LeanTween.cancel(this.ballRadius.gameObject);
		LeanTween.scale(this.ballRadius.gameObject, Vector3.zero, 2.5f).setEase(LeanTweenType.easeInOutExpo);
		yield break;
	}

	public void SaveData()
	{
		// Keys combine the build name and ID so each placed build stores its own fuel and
		// progress.
		this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Devourer_Fuel", this.currFuel);
		this.gardenItem.es3File.Save<float>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Devourer_currStarProgress", this.currStarProgress);
	}

	public void LoadData()
	{
		this.currFuel = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Devourer_Fuel", 0);
		this.currStarProgress = this.gardenItem.es3File.Load<float>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_Devourer_currStarProgress", 0f);
		// Restores the work state from the loaded fuel; zero fuel leaves canWork as it was.
		if (this.currFuel >= 1)
		{
			this.canWork = true;
			this.rotatePart.enabled = true;
		}
	}

	public void ReturnItemsToPlayer()
	{
		// Gives back all stored fuel as item 166; currFuel itself is not changed here.
		InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[166], this.currFuel, true, false);
	}

	public void UpdateKeyTips()
	{
		UI_ExtraBuildsPanelsManager.instance.ToggleOn_Devourer(this.gardenItem, this);
		// Each hint pairs a localized verb with the localized name of starInfo, such as Add
		// followed by the item name.
		string text = LocalizationManager.GetTranslation_TermIfNull("Actions/Add", "Add");
		string text2 = LocalizationManager.GetTranslation_TermIfNull("Items/" + this.starInfo.itemName, this.starInfo.itemName);
		this.interactable.interactHint = text + " " + text2;
		text = LocalizationManager.GetTranslation_TermIfNull("Actions/Remove", "Remove");
		text2 = LocalizationManager.GetTranslation_TermIfNull("Items/" + this.starInfo.itemName, this.starInfo.itemName);
		this.interactable.interactHint2 = text + " " + text2;
	}

	public void HideViewPanel()
	{
		// Turns off both capacity panels the view may have shown.
		UI_ExtraBuildsPanelsManager.instance.ToggleOff_Capacity();
		UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
	}

	/// <summary>
	/// Countdown to the next hit pass, reset with jitter from timeToAttack.
	/// </summary>
	private float _timeToAttack;

	public float timeToAttack = 10f;

	public float radius = 15f;

	/// <summary>
	/// Accumulated resource health toward the next spawned item; it is saved and loaded.
	/// </summary>
	public float currStarProgress;

	public float totalStarProgress;

	public LayerMask interactMask;

	/// <summary>
	/// Stored fuel count; each spawned item costs one.
	/// </summary>
	public int currFuel;

	public rotateCube rotatePart;

	public Transform spawnPoint;

	public ItemInfo starInfo;

	public ItemInfo darkStarInfo;

	public DoSimpleTween doSimpleTween;

	public GardenItem gardenItem;

	public Interactable interactable;

	public Build_RangeConfig build_RangeConfig;

	public AudioSource sfx_Attack;

	public GameObject ballRadius;

	/// <summary>
	/// Countdown between supplier checks while the build is idle.
	/// </summary>
	private float timeToSearchFuel;

	/// <summary>
	/// Switches Update between supplier polling and hit passes; kept in step with
	/// rotatePart.enabled by the methods that start or stop work.
	/// </summary>
	public bool canWork;
}

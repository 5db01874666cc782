/*
 * Turns an offered creature item into a limited run of timed drops. TryEnterItems takes one
 * offerable item from the player's inventory and arms the cauldron with maxClonesPerCreature
 * cycles. Update then counts _timeToClone down each frame, and on each expiry spawns the creature
 * prefab's drops plus a random pile of bones until the cycles run out. creatureToCloneInfo and
 * currCreatureInMachine are the shared state: SaveData and LoadData keep them per build, and
 * UpdateKeyTips reads them to pick the hint. Nothing runs until the GardenItem reports it is
 * placed.
 */
using System;
using I2.Loc;
using UnityEngine;

// Token: 0x02000239 RID: 569
public class Build_CauldronOfferings : MonoBehaviour
{
	// Token: 0x06001703 RID: 5891 RVA: 0x0009D2E1 File Offset: 0x0009B4E1
	private void Start()
	{
		// The first cycle waits the full timeToClone. The countdown itself is never saved, so a
		// loaded cauldron also starts from a full wait.
		this._timeToClone = this.timeToClone;
	}

	// Token: 0x06001704 RID: 5892 RVA: 0x0009D2F4 File Offset: 0x0009B4F4
	public void TryEnterItems()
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
			if (itemInfo.canBeCauldronOffered)
			{
				// Empty cauldron: one item leaves the inventory and arms maxClonesPerCreature
				// cycles. For example, 3 cycles of 2 seconds give three yields over about 6
				// seconds.
				if (this.creatureToCloneInfo == null)
				{
					this.creatureToCloneInfo = itemInfo;
					InventoryManager.instance.RemoveItemFromInv(this.creatureToCloneInfo, 1, true);
					this.currCreatureInMachine = this.maxClonesPerCreature;
					this._timeToClone = this.timeToClone;
				}
				else if (this.creatureToCloneInfo != itemInfo)
				{
					// A different offerable item replaces the loaded one outright, and both the
					// cycle count and the timer restart for the new item.
					this.creatureToCloneInfo = itemInfo;
					this.currCreatureInMachine = this.maxClonesPerCreature;
					InventoryManager.instance.RemoveItemFromInv(this.creatureToCloneInfo, 1, true);
					this._timeToClone = this.timeToClone;
				}else if(this.currCreatureInMachine < this.maxClonesPerCreature)
                {
					// Same item with some cycles used: one more item refills the count to the
					// maximum. When the count is already full, nothing is taken, but the sound and
					// tween below still play.
					this.currCreatureInMachine = this.maxClonesPerCreature;
					InventoryManager.instance.RemoveItemFromInv(this.creatureToCloneInfo, 1, true);
                }
				AudioManager2.instance.PlaySound("Build_Hit");
				this.doSimpleTween.Tween();
				this.UpdateKeyTips();
				return;
			}
			
			// Holding a non-offerable item while a creature is loaded empties the cauldron.
			// Nothing is handed back to the inventory.
			if(this.creatureToCloneInfo != null)
            {
				this.creatureToCloneInfo = null;
				UI_ExtraBuildsPanelsManager.instance.ToggleOff_Research(this.gardenItem);
				this.currCreatureInMachine = 0;
				AudioManager2.instance.PlaySound("Build_Hit");
				this.doSimpleTween.Tween();
				this.UpdateKeyTips();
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

	// Token: 0x06001705 RID: 5893 RVA: 0x0009D4B0 File Offset: 0x0009B6B0
	private void Update()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		// The reset runs every frame while the cauldron is empty, which also stops any wobble left
		// over from the last run.
		if (this.creatureToCloneInfo == null)
		{
			this.ResetWorkingAnim();
			return;
		}
		this.DoWorkingAnim();
		this._timeToClone -= Time.deltaTime;
		if (this._timeToClone <= 0f)
		{
			this._timeToClone = this.timeToClone;
			// The drops come from the EnemyHealth on the item's summon prefab, spawned at the
			// cauldron's position.
			this.creatureToCloneInfo.summonGO.GetComponent<EnemyHealth>().SpawnDrops(1f, base.transform.position);
			// Random.Range on floats is cast to int, which drops the fraction. With minMaxBones
			// (2, 5) the pile is 2, 3 or 4 bones, and 5 only on a draw of exactly 5.
			ItemList.instance.SpawnItemPrefab(this.boneInfo, base.transform.position, (int)UnityEngine.Random.Range(this.minMaxBones.x, this.minMaxBones.y));
			this.currCreatureInMachine--;
			// After the last cycle the cauldron goes idle and its info panel is switched off.
			if (this.currCreatureInMachine <= 0)
			{
				this.creatureToCloneInfo = null;
				UI_ExtraBuildsPanelsManager.instance.ToggleOff_Research(this.gardenItem);
			}
      AudioManager2.instance.PlaySound_Local("Build_CapacityFull", base.transform.position, 1f, 25f);
			this.doSimpleTween.Tween();
		}
	}

	// Token: 0x06001706 RID: 5894 RVA: 0x0009D5CC File Offset: 0x0009B7CC
	private void ResetWorkingAnim()
	{
		LeanTween.cancel(this.wobbleTrans.gameObject);
		this.wobbleTrans.localScale = Vector3.one;
	}

	// Token: 0x06001707 RID: 5895 RVA: 0x0009D5EA File Offset: 0x0009B7EA
	private void DoWorkingAnim()
	{
		// This guard keeps a single looping tween alive instead of starting a new one every frame.
		if (LeanTween.isTweening(this.wobbleTrans.gameObject))
		{
			return;
		}
		// The squash-and-stretch loops back and forth. Each leg lasts 0.65 s scaled by 0.85 to
		// 1.15, so roughly 0.55 to 0.75 s, which keeps several cauldrons out of step.
		LeanTween.scale(this.wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 0.65f * UnityEngine.Random.Range(0.85f, 1.15f)).setLoopPingPong().setEase(this.workingCurve);
	}

	// Token: 0x06001708 RID: 5896 RVA: 0x0009D628 File Offset: 0x0009B828
	public void SaveData()
	{
		if (this.creatureToCloneInfo != null)
		{
			// Keys are prefixed with the build's IG_NAME and IG_BUILD_ID, so each placed cauldron
			// has its own entries. The creature is stored by itemID.
			this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronOfferings_creatureToCloneInfo", this.creatureToCloneInfo.itemID);
			this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronOfferings_currCreatureInMachine", this.currCreatureInMachine);
			return;
		}
		// When the cauldron is empty, the keys are deleted, so that LoadData's KeyExists check
		// leaves it empty.
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronOfferings_creatureToCloneInfo");
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronOfferings_currCreatureInMachine");
	}

	// Token: 0x06001709 RID: 5897 RVA: 0x0009D6F4 File Offset: 0x0009B8F4
	public void LoadData()
	{
		if (this.gardenItem.es3File.KeyExists(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronOfferings_creatureToCloneInfo"))
		{
			int num = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronOfferings_creatureToCloneInfo");
			// itemList is indexed by the stored itemID, so this relies on IDs matching list
			// positions.
			this.creatureToCloneInfo = ItemList.instance.itemList[num];
			this.currCreatureInMachine = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_CauldronOfferings_currCreatureInMachine");
		}
	}

	// Token: 0x0600170A RID: 5898 RVA: 0x0009D7B8 File Offset: 0x0009B9B8
	public void UpdateKeyTips()
	{
		// Only a loaded cauldron opens its info panel. The hint below is chosen by the held item's
		// itemType being Creature, not by canBeCauldronOffered.
		if (this.creatureToCloneInfo != null)
		{
            UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_CauldronOfferings(gardenItem, this);
		}
		if (InventoryManager.instance.selectedHotbarSlot == null)
		{
			this.interactable.interactHint = "";
			return;
		}
		ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
		if (itemInfo != null)
		{
			if (itemInfo.itemType == ItemInfo.ItemType.Creature)
			{
				if (this.creatureToCloneInfo == null)
				{
					this.interactable.interactHint = LocalizationManager.GetTranslation_TermIfNull("Actions/Place creature", "Place creature");
					return;
				}
				if (this.creatureToCloneInfo != itemInfo)
				{
					this.interactable.interactHint = LocalizationManager.GetTranslation_TermIfNull("Actions/Swap creature", "Swap creature");
					return;
				}
				this.interactable.interactHint = LocalizationManager.GetTranslation_TermIfNull("Actions/Add creature", "Add creature");
				return;
			}
			else
			{
				if (this.creatureToCloneInfo != null)
				{
					this.interactable.interactHint = LocalizationManager.GetTranslation_TermIfNull("Actions/Remove creature", "Remove creature");
					return;
				}
				this.interactable.interactHint = "";
				return;
			}
		}
		else
		{
			this.interactable.interactHint = "";
			return;
		}
	}

	// Token: 0x0600170B RID: 5899 RVA: 0x0009D8D6 File Offset: 0x0009BAD6
	public void HideViewPanel()
	{
		UI_ExtraBuildsPanelsManager.instance.ToggleOff_Research(this.gardenItem);
	}

    public void DropItemsFromBreak()
    {
    }

	// Token: 0x04001BC0 RID: 7104
	[HideInInspector]
	public float _timeToClone;

	/// <summary>
	/// The creature item being cloned. While it is null, Update does nothing but reset the wobble.
	/// </summary>
	public ItemInfo creatureToCloneInfo;

    public float timeToClone = 2f;

	public int maxClonesPerCreature = 3;
	[MinMaxSlider(0f, 20f)]
	public Vector2 minMaxBones;

	public ItemInfo boneInfo;
	/// <summary>
	/// The cycles left for the loaded creature, counted down once per yield.
	/// </summary>
	public int currCreatureInMachine;

	// Token: 0x04001BCB RID: 7115
	public DoSimpleTween doSimpleTween;

	// Token: 0x04001BCC RID: 7116
	public Transform wobbleTrans;

	// Token: 0x04001BCD RID: 7117
	public AnimationCurve workingCurve;

	// Token: 0x04001BCE RID: 7118
	public GardenItem gardenItem;

	// Token: 0x04001BCF RID: 7119
	public Interactable interactable;
}

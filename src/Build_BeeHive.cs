/*
 * Builds up units over time in a placed hive, but only when the hive's island (biomeIndex) has an
 * entry in the biomeDrop table. Update adds one unit per random interval until maxCapacity is
 * reached, then stops and starts a wobble. Taking the items out spawns the stored count as that
 * island's drop item, empties the hive and lets it work again. biomeIndex and currCapacity persist
 * through SaveData and LoadData, and the clicker receiver is enabled whenever at least one unit is
 * stored.
 */
using System;
using I2.Loc;
using UnityEngine;

public class Build_BeeHive : MonoBehaviour
{
	private void Start()
	{
		// Each interval is drawn anew from the timeToWork range, for example between 10 and 20
		// seconds if the range is (10, 20).
		this._timeToWork = UnityEngine.Random.Range(this.timeToWork.x, this.timeToWork.y);
	}

	public void TakeOutItems()
	{
		if (this.currCapacity == 0)
		{
			AudioManager2.instance.PlaySound("Cancel");
			return;
		}
		AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", base.transform.position, 1f, 5f);
		// The capacity is passed as the spawn count, so 25 stored units spawn 25 items at the
		// hive.
		ItemList.instance.SpawnItemPrefab(this.GetBiomeItemDrop(), base.transform.position, (float)this.currCapacity);
		this.doSimpleTween.Tween();
		this.currCapacity = 0;
		this.canWork = true;
		this.clickerReceiver.canClick = false;
		this.ResetWorkingAnim();
	}

	public void TakeOutItemsFromClicker()
	{
		// Unlike TakeOutItems there is no empty check, so a call on an empty hive still plays the
		// sound and resets the state.
		AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", base.transform.position, 1f, 5f);
		ItemList.instance.SpawnItemPrefab(this.GetBiomeItemDrop(), base.transform.position, (float)this.currCapacity);
		this.doSimpleTween.Tween();
		this.currCapacity = 0;
		this.canWork = true;
		this.clickerReceiver.canClick = false;
		this.ResetWorkingAnim();
	}

	private void Update()
	{
		// Production needs all three conditions: working allowed, the build placed, and an island
		// found in biomeDrop.
		if (!this.canWork)
		{
			return;
		}
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		if (!this.isBiomeCompatible)
		{
			return;
		}
		this._timeToWork -= Time.deltaTime;
		if (this._timeToWork <= 0f)
		{
			this._timeToWork = UnityEngine.Random.Range(this.timeToWork.x, this.timeToWork.y);
			this.currCapacity++;
			this.doSimpleTween.Tween();
			this.clickerReceiver.canClick = true;
			// With the default maxCapacity of 25, the 25th unit stops production and starts the
			// wobble until the items are collected.
			if ((float)this.currCapacity >= this.maxCapacity)
			{
				AudioManager2.instance.PlaySound_Local("Build_CapacityFull", base.transform.position, 1f, 25f);
				this.canWork = false;
				this.DoWorkingAnim();
			}
		}
	}

	public void ReturnItemsToPlayer()
	{
		InventoryManager.instance.AddItemToInv(this.GetBiomeItemDrop(), this.currCapacity, true);
	}

	private void ResetWorkingAnim()
	{
		LeanTween.cancel(this.wobbleTrans.gameObject);
		this.wobbleTrans.localScale = Vector3.one;
	}

	private void DoWorkingAnim()
	{
		// Skips starting a second looping tween if one is already running on the wobble transform.
		if (LeanTween.isTweening(this.wobbleTrans.gameObject))
		{
			return;
		}
		LeanTween.scale(this.wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 1f * UnityEngine.Random.Range(0.85f, 1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
	}

	public void SaveData()
	{
		// The island index is stored under the build_IslandCore_biomeIndex suffix, and LoadData
		// reads the same key.
		this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_IslandCore_biomeIndex", this.biomeIndex);
		// An empty hive deletes its capacity key instead of saving 0.
		if (this.currCapacity >= 1)
		{
			this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_BeeHive_currCapacity", this.currCapacity);
			return;
		}
		this.gardenItem.es3File.DeleteKey(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_BeeHive_currCapacity");
	}

	public void LoadData()
	{
		// Falls back to -1 when no island is saved, which lets SetBiome assign the current island.
		this.biomeIndex = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_IslandCore_biomeIndex", -1);
		if (this.gardenItem.es3File.KeyExists(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_BeeHive_currCapacity"))
		{
			this.currCapacity = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_BeeHive_currCapacity", 0);
		}
		// Rebuilds the runtime state that Update would have set: clickable when anything is
		// stored, stopped and wobbling when full.
		if (this.currCapacity >= 1)
		{
			this.clickerReceiver.canClick = true;
			if ((float)this.currCapacity >= this.maxCapacity)
			{
				this.canWork = false;
				this.DoWorkingAnim();
			}
		}
	}

	public void UpdateKeyTips()
	{
		UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_BeeHive(this.gardenItem, this);
		if (this.currCapacity >= 1)
		{
			string translation_TermIfNull = LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
			this.interactable.interactHint = translation_TermIfNull;
			return;
		}
		this.interactable.interactHint = "";
	}

	public void HideViewPanel()
	{
		UI_ExtraBuildsPanelsManager.instance.ToggleOff_Capacity();
	}

	public void DropItemsFromBreak()
	{
		InventoryManager.instance.AddItemToInv(this.GetBiomeItemDrop(), this.currCapacity, true);
	}

	public void SetBiome()
	{
		if (this.biomeIndex == -1)
		{
			this.biomeIndex = IslandsManager.instance.currIsleIndex;
		}
		this.CheckBiomeCompatible();
	}

	public void CheckBiomeCompatible()
	{
		// Sets compatibility to true only on a match; an island with no entry leaves the flag
		// unchanged.
		for (int i = 0; i < this.biomeDrop.Length; i++)
		{
			if (this.biomeDrop[i].biomeDropIndex == this.biomeIndex)
			{
				this.isBiomeCompatible = true;
				return;
			}
		}
	}

	/// <summary>
	/// Returns the drop of the first entry whose index matches; with no match it falls back to the
	/// item at list index 158.
	/// </summary>
	public ItemInfo GetBiomeItemDrop()
	{
		for (int i = 0; i < this.biomeDrop.Length; i++)
		{
			if (this.biomeDrop[i].biomeDropIndex == this.biomeIndex)
			{
				return this.biomeDrop[i].honeyItemInfo;
			}
		}
		return ItemList.instance.itemList[158];
	}

	[MinMaxSlider(1f, 180f)]
	public Vector2 timeToWork;

	public int biomeIndex = -1;

	public float maxCapacity = 25f;

	public float _timeToWork;

	public int currCapacity;

	public Build_BeeHive.BiomeDrop[] biomeDrop;

	public Transform wobbleTrans;

	public DoSimpleTween doSimpleTween;

	public Interactable interactable;

	public GardenItem gardenItem;

	public Build_ClickerReceiver clickerReceiver;

	public bool canWork;

	public bool isBiomeCompatible;

	[Serializable]
	public class BiomeDrop
	{
		public int biomeDropIndex;

		public ItemInfo honeyItemInfo;
	}
}

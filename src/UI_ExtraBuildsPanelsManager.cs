/*
 * Drives the small in-world info panels shown for a selected building, chest or summoned minion.
 * Each ToggleOn_ method first asks CanNotShowUIs whether panels may appear. It then fills its
 * panel once, stores the target in a private field and adds a matching Update_ method to
 * onUpdateEvent. Update invokes that event every frame while isViewingThing is true and inMenu is
 * -1. ToggleOff_ methods hide panels and remove every listener. Many targets share the same
 * capacity, energy, no-limit and research widgets, so the panels assume one target is shown at a
 * time; the component is reached through the static instance set in Awake.
 */
using I2.Loc;
using QuataVo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The public fields are serialized Unity references grouped under Header labels: one group per
/// panel root plus the texts, icons and fill bars its updaters write to.
/// </summary>
public class UI_ExtraBuildsPanelsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake with no duplicate check, so if several copies exist the one whose Awake
	/// runs last is the one reached here.
	/// </summary>
	public static UI_ExtraBuildsPanelsManager instance;

	[Header("MENU - BUILDS CRAFT")]
	public GameObject menu_craft;

	public TMPro.TextMeshProUGUI craftQuantityText;

	public Image craftIconImage;

	public Image craftProgressBar;

	[Header("MENU - BUILDS RESEARCH")]
	public GameObject menu_research;

	public Image researchIconImage;

	public Image researchProgressBar;

	[Header("MENU - BUILDS CRAFT")]
	public GameObject menu_collector;

	public Build_Chest currBuild_Chest;

	public GridLayoutGroup collectorLayout;

	/// <summary>
	/// Parallel to collectorItemIconsList: index i in both arrays is the same slot. The chest
	/// methods index the icon array with the slot array's length, so the icon array must be at
	/// least as long.
	/// </summary>
	public GameObject[] collectorItemSlotsList;

	public Image[] collectorItemIconsList;

	public GameObject filterTittleGO;

	public GameObject autoFillGroupGO;

	public GameObject autoFillTick;

	public GameObject autoFillCross;

	[Header("MENU - CAPACITY")]
	public GameObject menu_capacity;

	public TMPro.TextMeshProUGUI capacityQuantityText;

	public Image capacityItemImage;

	public Image capacityProgressBar;

	[Header("MENU - CAPACITY NO LIMIT")]
	public GameObject menu_capacityNoLimit;

	public TMPro.TextMeshProUGUI capacityNoLimitQuantityText;

	public Image capacityNoLimitItemIconsBar;

	[Header("MENU - ENERGY")]
	public GameObject menu_energy;

	public TMPro.TextMeshProUGUI energyQuantityText;

	public Image energyProgressBar;

	[Header("MENU - TIME")]
	public GameObject menu_time;

	public TMPro.TextMeshProUGUI timeQuantityText;

	public Image timeProgressBar;

	[Header("MENU - CAPACITY CREDITS")]
	public GameObject menu_capacityCredits;

	public TMPro.TextMeshProUGUI capacityCreditsQuantityText;

	[Header("MENU - CAPACITY NO NUMBER")]
	public GameObject menu_capacityNoNumber;

	public Image capacityNoNumberItemIcon;

	public Image capacityNoNumberProgressBar;

	[Header("MENU - CAPACITY NO NUMBER")]
	public GameObject menu_capacityNoNumber2;

	public Image capacityNoNumberItemIcon2;

	public Image capacityNoNumberProgressBar2;

	[Space]
	public UnityEvent onUpdateEvent;

	/// <summary>
	/// Set by every ToggleOn_ that passes CanNotShowUIs. Update only fires onUpdateEvent while this
	/// is true, so clearing it freezes whatever panel is still visible.
	/// </summary>
	public bool isViewingThing;

	public Build_Craft currBuild_Craft;

	/// <summary>
	/// Each of these private targets is written by one ToggleOn_ method and read only by its
	/// matching Update_ listener. Toggle-off methods do not null them; removing the listener is
	/// what stops them being read.
	/// </summary>
	private Build_WaterPump_Manual build_WaterPump_Manual;

	private Build_WaterPump build_WaterPump;

	private Build_SoilMiner build_SoilMiner;

	private Build_SoilMinerV2 build_SoilMinerV2;

	private Build_BreakerManual build_BreakerManual;

	private Build_Trapper build_Trapper;

	private Build_SlayerManual build_SlayerManual;

	private Build_Research build_Research;

	private Build_ChlorophyllConverter build_ChlorophyllConverter;

	private Build_ChlorophyllExtractor build_ChlorophyllExtractor;

	private Build_WearStation build_WearStation;

	private Build_BeeHive build_BeeHive;

	private Build_AutoFeeder build_AutoFeeder;

	private Build_AutoFeederIsland build_AutoFeederIsland;

	private Build_CauldronOfferings build_CauldronOfferings;

	private Build_ResourceAmplifier build_ResourceAmplifier;

	private Build_Spreader build_Spreader;

	private Build_Throttle build_Throttle;

	private Build_ReceptionTower build_ReceptionTower;

	private Build_Market build_Market;

	private Build_ElectrifierManual build_Electrifier;

	private Build_Fuser build_Fuser;

	private Build_Devourer build_Devourer;

	private Build_Vaporizer build_Vaporizer;

	private Build_CauldronSpirits build_CauldronSpirits;

	private Build_CropPlot build_CropPlot;

	private PetAI_MinionCrafter PetAI_MinionCrafter;

	private PetAI_MinionWorker petAI_MinionWorker;

	private PetAI_Slayer petAI_Slayer;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Listeners run only while no menu is open (inMenu is -1) and something is being viewed. Every
	/// updater is a listener on onUpdateEvent, so this single check gates all per-frame panel
	/// refreshes.
	/// </summary>
	private void Update()
	{
		if (PlayerGarden.instance.inMenu == -1 && isViewingThing)
		{
			onUpdateEvent.Invoke();
		}
	}

	/// <summary>
	/// Returns false, meaning panels may show, only when upgrade 32 is owned, the hand is empty,
	/// and inMenu is -1, 2 or 7. Any other state returns true, and every ToggleOn_ method then does
	/// nothing.
	/// </summary>
	private bool CanNotShowUIs()
	{
		if (UpgradesData.instance.GetUpgrade_Bool(32) && !(PlayerGardenInventory.instance.itemInHand != null) && (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 2 || PlayerGarden.instance.inMenu == 7))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Also hides the capacity icon. ToggleOn_ methods that use the capacity panel switch it back
	/// on, and ToggleOff_AllUIs does too. Like the other single-panel ToggleOff_ methods, it
	/// removes all listeners, not just the capacity one. Any other panel still visible therefore
	/// stops refreshing.
	/// </summary>
	public void ToggleOff_Capacity()
	{
		menu_capacity.SetActive(value: false);
		capacityItemImage.gameObject.SetActive(value: false);
		onUpdateEvent.RemoveAllListeners();
		isViewingThing = false;
	}

	/// <summary>
	/// Panels opened together share one listener list. For example, ToggleOn_SoilMiner shows
	/// capacity and energy, but turning off either one clears the soil miner updater for both.
	/// </summary>
	public void ToggleOff_Energy()
	{
		menu_energy.SetActive(value: false);
		onUpdateEvent.RemoveAllListeners();
		isViewingThing = false;
	}

	public void ToggleOff_Time()
	{
		menu_time.SetActive(value: false);
		onUpdateEvent.RemoveAllListeners();
		isViewingThing = false;
	}

	public void ToggleOff_CapacityNoNumber()
	{
		menu_capacityNoNumber.SetActive(value: false);
		onUpdateEvent.RemoveAllListeners();
		isViewingThing = false;
	}

	public void ToggleOff_CapacityNoNumber2()
	{
		menu_capacityNoNumber2.SetActive(value: false);
		onUpdateEvent.RemoveAllListeners();
		isViewingThing = false;
	}

	/// <summary>
	/// Acts only while isViewingThing is true, so a call after another toggle-off has already
	/// cleared the flag leaves menu_research as it is.
	/// </summary>
	public void ToggleOff_Research(GardenItem _build)
	{
		if (isViewingThing)
		{
			menu_research.SetActive(value: false);
			onUpdateEvent.RemoveAllListeners();
			isViewingThing = false;
		}
	}

	public void ToggleOff_CapacityNoLimit()
	{
		menu_capacityNoLimit.SetActive(value: false);
		onUpdateEvent.RemoveAllListeners();
		isViewingThing = false;
	}

	public void ToggleOff_CapacityCredits()
	{
		menu_capacityCredits.SetActive(value: false);
		onUpdateEvent.RemoveAllListeners();
		isViewingThing = false;
	}

	/// <summary>
	/// Hides every panel, stops Update from running listeners and clears every listener. The
	/// capacity icon is turned on here so a later capacity panel starts with it visible.
	/// </summary>
	public void ToggleOff_AllUIs()
	{
		menu_collector.SetActive(value: false);
		menu_capacity.SetActive(value: false);
		capacityItemImage.gameObject.SetActive(value: true);
		menu_energy.SetActive(value: false);
		menu_time.SetActive(value: false);
		menu_capacityNoNumber.SetActive(value: false);
		menu_capacityNoNumber2.SetActive(value: false);
		menu_research.SetActive(value: false);
		menu_capacityNoLimit.SetActive(value: false);
		menu_capacityCredits.SetActive(value: false);
		menu_craft.SetActive(value: false);
		onUpdateEvent.RemoveAllListeners();
		isViewingThing = false;
	}

	/// <summary>
	/// Opens the craft panel for _extraBuild, using the caller's already formatted quantity text
	/// and icon. It draws the bar immediately so the first frame is not blank before Update_Craft
	/// runs.
	/// </summary>
	public void ToggleOn_Craft(GardenItem _build, Build_Craft _extraBuild, string _quantity, Sprite _icon)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			menu_craft.SetActive(value: true);
			currBuild_Craft = _extraBuild;
			craftIconImage.sprite = _icon;
			craftQuantityText.text = _quantity;
			// Fraction of the craft already done. For example, timeToCraft 10 with _timeToCraft 4
			// remaining gives (10 - 4) / 10 = 0.6. The float cast makes the division floating
			// point.
			float num = ((float)currBuild_Craft.timeToCraft - currBuild_Craft._timeToCraft) / (float)currBuild_Craft.timeToCraft;
			craftProgressBar.fillAmount = num;
			onUpdateEvent.AddListener(Update_Craft);
		}
	}

	/// <summary>
	/// Only hides the panel if _extraBuild is the craft building currently shown, so an off call
	/// for a different building leaves this panel alone. It does not change isViewingThing.
	/// </summary>
	public void ToggleOff_Craft(Build_Craft _extraBuild)
	{
		if (currBuild_Craft == _extraBuild)
		{
			menu_craft.SetActive(value: false);
			currBuild_Craft = null;
			onUpdateEvent.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Returns early when no craft building is shown or a menu is open. Otherwise it replaces the
	/// caller's initial quantity text with either a localized "Infinite" label or the formatted
	/// quantityToCraft. In both branches the progress bar uses the same remaining-time formula as
	/// ToggleOn_Craft.
	/// </summary>
	private void Update_Craft()
	{
		if (currBuild_Craft == null || PlayerGarden.instance.inMenu != -1)
		{
			return;
		}
		if (currBuild_Craft.infinite)
		{
			// When crafting is infinite, the text shows the translation of
			// "InventoryMenu/Infinite", with "Infinite" passed as the fallback argument.
			craftQuantityText.text = LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/Infinite", "Infinite");
			float num = ((float)currBuild_Craft.timeToCraft - currBuild_Craft._timeToCraft) / (float)currBuild_Craft.timeToCraft;
			craftProgressBar.fillAmount = num;
		}
		else
		{
			craftQuantityText.text = ShortScale.ParseInt(currBuild_Craft.quantityToCraft, 3, 10000, showThousands: true);
			float num2 = ((float)currBuild_Craft.timeToCraft - currBuild_Craft._timeToCraft) / (float)currBuild_Craft.timeToCraft;
			craftProgressBar.fillAmount = num2;
		}
	}

	/// <summary>
	/// Opens the chest panel with the filter title visible. The auto-fill tick or cross appears
	/// only when _canToggleFilter is true, chosen by the chest's fillIfFreeSpace. The slots are
	/// then rebuilt from the chest's contents.
	/// </summary>
	public void ToggleOn_Chest(Build_Chest _build, bool _canToggleFilter)
	{
		if (CanNotShowUIs())
		{
			return;
		}
		// The title is switched on explicitly because ToggleOn_Chest_NoFilter turns it off on the
		// same shared panel.
		filterTittleGO.SetActive(value: true);
		menu_collector.SetActive(value: true);
		if (_canToggleFilter)
		{
			autoFillGroupGO.SetActive(value: true);
			if (_build.fillIfFreeSpace)
			{
				autoFillTick.SetActive(value: true);
				autoFillCross.SetActive(value: false);
			}
			else
			{
				autoFillTick.SetActive(value: false);
				autoFillCross.SetActive(value: true);
			}
		}
		else
		{
			autoFillGroupGO.SetActive(value: false);
		}
		currBuild_Chest = _build;
		isViewingThing = true;
		// Resets every slot first, hiding frames, disabling icons and deactivating icon objects.
		// This clears leftovers from a chest with more slots or different items shown earlier.
		for (int i = 0; i < collectorItemSlotsList.Length; i++)
		{
			collectorItemSlotsList[i].SetActive(value: false);
			collectorItemIconsList[i].enabled = false;
			collectorItemIconsList[i].gameObject.SetActive(value: false);
		}
		// Reactivates the first maxSlots frames and icon objects; icons stay disabled until filled
		// below. maxSlots must not exceed collectorItemSlotsList.Length.
		for (int j = 0; j < _build.maxSlots; j++)
		{
			collectorItemSlotsList[j].SetActive(value: true);
			collectorItemIconsList[j].gameObject.SetActive(value: true);
		}
		int num = 0;
		// Fills slots in the enumeration order of itemsInChest, one entry per slot. An occupied
		// slot hides its empty frame and shows the item icon. For example, with maxSlots 4 and
		// entries {A: 3, B: 1}, slots 0 and 1 show A and B, and slots 2 and 3 show empty frames.
		// The entry count must not exceed the slot arrays.
		foreach (var (key2, value2) in _build.itemsInChest)
		{
			ItemInfo itemInfo = ItemList.instance.itemList[key2];
			collectorItemSlotsList[num].SetActive(value: false);
			collectorItemIconsList[num].enabled = true;
			collectorItemIconsList[num].sprite = itemInfo.itemIcon;
			// Entries with a value of 2 or more are drawn white; lower values are greyed. In the
			// example above, A is white and B is grey.
			if (value2 >= 2)
			{
				collectorItemIconsList[num].color = Color.white;
			}
			else
			{
				collectorItemIconsList[num].color = Color.grey;
			}
			num++;
		}
		// Disabling and re-enabling the GridLayoutGroup makes it lay out its children again after
		// so many slots changed active state in one call.
		collectorLayout.enabled = false;
		collectorLayout.enabled = true;
		// Update_Chest then repeats the slot rebuild every frame, so changes to the chest's
		// contents appear while the panel is open.
		onUpdateEvent.AddListener(Update_Chest);
	}

	/// <summary>
	/// Only closes the panel when _build is the chest currently shown. It clears currBuild_Chest,
	/// which makes any remaining chest updater return early.
	/// </summary>
	public void ToggleOff_Chest(Build_Chest _build)
	{
		if (currBuild_Chest == _build)
		{
			menu_collector.SetActive(value: false);
			currBuild_Chest = null;
			onUpdateEvent.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Same slot rebuild as ToggleOn_Chest, run each frame against currBuild_Chest. It does not
	/// touch the filter title or auto-fill widgets and does not toggle collectorLayout.
	/// </summary>
	public void Update_Chest()
	{
		if (currBuild_Chest == null || PlayerGarden.instance.inMenu != -1)
		{
			return;
		}
		for (int i = 0; i < collectorItemSlotsList.Length; i++)
		{
			collectorItemSlotsList[i].SetActive(value: false);
			collectorItemIconsList[i].enabled = false;
			collectorItemIconsList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < currBuild_Chest.maxSlots; j++)
		{
			collectorItemSlotsList[j].SetActive(value: true);
			collectorItemIconsList[j].gameObject.SetActive(value: true);
		}
		int num = 0;
		foreach (var (key2, value2) in currBuild_Chest.itemsInChest)
		{
			ItemInfo itemInfo = ItemList.instance.itemList[key2];
			collectorItemSlotsList[num].SetActive(value: false);
			collectorItemIconsList[num].enabled = true;
			collectorItemIconsList[num].sprite = itemInfo.itemIcon;
			if (value2 >= 2)
			{
				collectorItemIconsList[num].color = Color.white;
			}
			else
			{
				collectorItemIconsList[num].color = Color.grey;
			}
			num++;
		}
	}

	/// <summary>
	/// Variant of ToggleOn_Chest that hides both the filter title and the auto-fill group. It draws
	/// every stored item at full colour whatever its value.
	/// </summary>
	public void ToggleOn_Chest_NoFilter(Build_Chest _build)
	{
		if (CanNotShowUIs())
		{
			return;
		}
		filterTittleGO.SetActive(value: false);
		menu_collector.SetActive(value: true);
		autoFillGroupGO.SetActive(value: false);
		currBuild_Chest = _build;
		isViewingThing = true;
		for (int i = 0; i < collectorItemSlotsList.Length; i++)
		{
			collectorItemSlotsList[i].SetActive(value: false);
			collectorItemIconsList[i].enabled = false;
			collectorItemIconsList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < _build.maxSlots; j++)
		{
			collectorItemSlotsList[j].SetActive(value: true);
			collectorItemIconsList[j].gameObject.SetActive(value: true);
		}
		int num = 0;
		// The entry's value is discarded because this variant never greys items, so each filled
		// slot's icon is white.
		foreach (var (key2, _) in _build.itemsInChest)
		{
			ItemInfo itemInfo = ItemList.instance.itemList[key2];
			collectorItemSlotsList[num].SetActive(value: false);
			collectorItemIconsList[num].enabled = true;
			collectorItemIconsList[num].sprite = itemInfo.itemIcon;
			collectorItemIconsList[num].color = Color.white;
			num++;
		}
		collectorLayout.enabled = false;
		collectorLayout.enabled = true;
		onUpdateEvent.AddListener(Update_Chest_NoFilter);
	}

	/// <summary>
	/// Same guard as ToggleOff_Chest; both variants share currBuild_Chest and menu_collector.
	/// </summary>
	public void ToggleOff_Chest_NoFilter(Build_Chest _build)
	{
		if (currBuild_Chest == _build)
		{
			menu_collector.SetActive(value: false);
			currBuild_Chest = null;
			onUpdateEvent.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Per-frame rebuild matching ToggleOn_Chest_NoFilter: it resets every slot, reopens maxSlots
	/// frames and fills one white icon per entry.
	/// </summary>
	public void Update_Chest_NoFilter()
	{
		if (currBuild_Chest == null || PlayerGarden.instance.inMenu != -1)
		{
			return;
		}
		for (int i = 0; i < collectorItemSlotsList.Length; i++)
		{
			collectorItemSlotsList[i].SetActive(value: false);
			collectorItemIconsList[i].enabled = false;
			collectorItemIconsList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < currBuild_Chest.maxSlots; j++)
		{
			collectorItemSlotsList[j].SetActive(value: true);
			collectorItemIconsList[j].gameObject.SetActive(value: true);
		}
		int num = 0;
		foreach (var (key2, _) in currBuild_Chest.itemsInChest)
		{
			ItemInfo itemInfo = ItemList.instance.itemList[key2];
			collectorItemSlotsList[num].SetActive(value: false);
			collectorItemIconsList[num].enabled = true;
			collectorItemIconsList[num].sprite = itemInfo.itemIcon;
			collectorItemIconsList[num].color = Color.white;
			num++;
		}
	}

	/// <summary>
	/// Shows both the capacity and energy panels. The capacity icon is taken from the pump's
	/// waterInfo once, at toggle time.
	/// </summary>
	public void ToggleOn_WaterPumpManual(GardenItem _build, Build_WaterPump_Manual _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_WaterPump_Manual = _extraBuild;
			capacityItemImage.gameObject.SetActive(value: true);
			capacityItemImage.sprite = _extraBuild.waterInfo.itemIcon;
			menu_capacity.SetActive(value: true);
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_WaterPumpManual);
		}
	}

	private void Update_WaterPumpManual()
	{
		// Bars are current over maximum. For example, currCapacity 250 with maxCapacity 1000 fills
		// 0.25, and energy is handled the same way. The text shows the raw current value through
		// ShortScale.ParseInt.
		capacityProgressBar.fillAmount = (float)build_WaterPump_Manual.currCapacity / (float)build_WaterPump_Manual.maxCapacity;
		capacityQuantityText.text = ShortScale.ParseInt(build_WaterPump_Manual.currCapacity, 3, 10000, showThousands: true);
		energyProgressBar.fillAmount = (float)build_WaterPump_Manual.energy / (float)build_WaterPump_Manual.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_WaterPump_Manual.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Capacity-only counterpart of ToggleOn_WaterPumpManual; the energy panel stays hidden.
	/// </summary>
	public void ToggleOn_WaterPump(GardenItem _build, Build_WaterPump _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_WaterPump = _extraBuild;
			capacityItemImage.gameObject.SetActive(value: true);
			capacityItemImage.sprite = _extraBuild.waterInfo.itemIcon;
			menu_capacity.SetActive(value: true);
			onUpdateEvent.AddListener(Update_WaterPump);
		}
	}

	private void Update_WaterPump()
	{
		capacityProgressBar.fillAmount = (float)build_WaterPump.currCapacity / (float)build_WaterPump.maxCapacity;
		capacityQuantityText.text = ShortScale.ParseInt(build_WaterPump.currCapacity, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Same capacity-plus-energy layout as the manual water pump, with the icon taken from
	/// stoneInfo.
	/// </summary>
	public void ToggleOn_SoilMiner(GardenItem _build, Build_SoilMiner _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_SoilMiner = _extraBuild;
			capacityItemImage.gameObject.SetActive(value: true);
			capacityItemImage.sprite = _extraBuild.stoneInfo.itemIcon;
			menu_capacity.SetActive(value: true);
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_SoilMiner);
		}
	}

	private void Update_SoilMiner()
	{
		capacityProgressBar.fillAmount = (float)build_SoilMiner.currCapacity / (float)build_SoilMiner.maxCapacity;
		capacityQuantityText.text = ShortScale.ParseInt(build_SoilMiner.currCapacity, 3, 10000, showThousands: true);
		energyProgressBar.fillAmount = (float)build_SoilMiner.energy / (float)build_SoilMiner.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_SoilMiner.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Takes its icon from the first entry of lootItemsInfo, so that list needs at least one
	/// element when this is called.
	/// </summary>
	public void ToggleOn_SoilMinerV2(GardenItem _build, Build_SoilMinerV2 _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_SoilMinerV2 = _extraBuild;
			capacityItemImage.gameObject.SetActive(value: true);
			capacityItemImage.sprite = _extraBuild.lootItemsInfo[0].itemIcon;
			menu_capacity.SetActive(value: true);
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_SoilMinerV2);
		}
	}

	/// <summary>
	/// Same ratio and text logic as Update_SoilMiner, read from the V2 building.
	/// </summary>
	private void Update_SoilMinerV2()
	{
		capacityProgressBar.fillAmount = (float)build_SoilMinerV2.currCapacity / (float)build_SoilMinerV2.maxCapacity;
		capacityQuantityText.text = ShortScale.ParseInt(build_SoilMinerV2.currCapacity, 3, 10000, showThousands: true);
		energyProgressBar.fillAmount = (float)build_SoilMinerV2.energy / (float)build_SoilMinerV2.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_SoilMinerV2.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Capacity-plus-energy layout with the icon taken from cloudInfo.
	/// </summary>
	public void ToggleOn_Vaporizer(GardenItem _build, Build_Vaporizer _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Vaporizer = _extraBuild;
			capacityItemImage.gameObject.SetActive(value: true);
			capacityItemImage.sprite = _extraBuild.cloudInfo.itemIcon;
			menu_capacity.SetActive(value: true);
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Vaporizer);
		}
	}

	private void Update_Vaporizer()
	{
		capacityProgressBar.fillAmount = (float)build_Vaporizer.currCapacity / (float)build_Vaporizer.maxCapacity;
		capacityQuantityText.text = ShortScale.ParseInt(build_Vaporizer.currCapacity, 3, 10000, showThousands: true);
		energyProgressBar.fillAmount = (float)build_Vaporizer.energy / (float)build_Vaporizer.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_Vaporizer.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Uses two panels at once. The capacity bar tracks star progress under darkStarInfo's icon.
	/// The no-limit panel shows a fuel count next to the fixed icon of item list entry 166.
	/// </summary>
	public void ToggleOn_Devourer(GardenItem _build, Build_Devourer _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Devourer = _extraBuild;
			capacityItemImage.gameObject.SetActive(value: true);
			capacityItemImage.sprite = _extraBuild.darkStarInfo.itemIcon;
			menu_capacity.SetActive(value: true);
			menu_capacityNoLimit.SetActive(value: true);
			capacityNoLimitItemIconsBar.sprite = ItemList.instance.itemList[166].itemIcon;
			onUpdateEvent.AddListener(Update_Devourer);
		}
	}

	private void Update_Devourer()
	{
		// Progress is currStarProgress over totalStarProgress. For example, 1234.7 over 5000 fills
		// about 0.247.
		float num = build_Devourer.currStarProgress / build_Devourer.totalStarProgress;
		capacityProgressBar.fillAmount = num;
		// The casts to int truncate before formatting, so 1234.7 is shown as 1234. The label is
		// current and total joined with a slash.
		string text = ShortScale.ParseInt((int)build_Devourer.currStarProgress, 3, 10000, showThousands: true);
		string text2 = ShortScale.ParseInt((int)build_Devourer.totalStarProgress, 3, 10000, showThousands: true);
		capacityQuantityText.text = text + "/" + text2;
		// The second line reuses the no-limit text for currFuel, independent of the star bar.
		capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_Devourer.currFuel, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Energy-only panel, sharing menu_energy with several other buildings.
	/// </summary>
	public void ToggleOn_BreakerManual(GardenItem _build, Build_BreakerManual _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_BreakerManual = _extraBuild;
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_BreakerManual);
		}
	}

	private void Update_BreakerManual()
	{
		energyProgressBar.fillAmount = (float)build_BreakerManual.energy / (float)build_BreakerManual.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_BreakerManual.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Energy-only panel, filled by the same energy-over-maxEnergy ratio as the other energy
	/// updaters.
	/// </summary>
	public void ToggleOn_Trapper(GardenItem _build, Build_Trapper _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Trapper = _extraBuild;
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Trapper);
		}
	}

	private void Update_Trapper()
	{
		energyProgressBar.fillAmount = (float)build_Trapper.energy / (float)build_Trapper.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_Trapper.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Energy-only panel; Update_SlayerManual reads energy and maxEnergy from the stored slayer.
	/// </summary>
	public void ToggleOn_SlayerManual(GardenItem _build, Build_SlayerManual _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_SlayerManual = _extraBuild;
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_SlayerManual);
		}
	}

	private void Update_SlayerManual()
	{
		energyProgressBar.fillAmount = (float)build_SlayerManual.energy / (float)build_SlayerManual.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_SlayerManual.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Shows the research panel; the icon and bar are left to Update_Research, which fills them
	/// only once an item is in progress.
	/// </summary>
	public void ToggleOn_Research(GardenItem _build, Build_Research _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Research = _extraBuild;
			menu_research.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Research);
		}
	}

	private void Update_Research()
	{
		// While nothing is being researched, the icon and bar keep whatever the research panel
		// last showed.
		if (build_Research._currItem != null)
		{
			researchIconImage.sprite = build_Research._currItem.buildIcon;
			// Completed fraction of the current research. For example, timeToCraft 20 with
			// _timeToCraft 5 left gives 0.75.
			float num = (build_Research.timeToCraft - build_Research._timeToCraft) / build_Research.timeToCraft;
			researchProgressBar.fillAmount = num;
		}
	}

	/// <summary>
	/// Energy-only panel for the converter.
	/// </summary>
	public void ToggleOn_ChlorophyllConverter(GardenItem _build, Build_ChlorophyllConverter _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_ChlorophyllConverter = _extraBuild;
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_ChlorophyllConverter);
		}
	}

	private void Update_ChlorophyllConverter()
	{
		energyProgressBar.fillAmount = (float)build_ChlorophyllConverter.energy / (float)build_ChlorophyllConverter.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_ChlorophyllConverter.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Energy-only panel for the extractor.
	/// </summary>
	public void ToggleOn_ChlorophyllExtractor(GardenItem _build, Build_ChlorophyllExtractor _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_ChlorophyllExtractor = _extraBuild;
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_ChlorophyllExtractor);
		}
	}

	private void Update_ChlorophyllExtractor()
	{
		energyProgressBar.fillAmount = (float)build_ChlorophyllExtractor.energy / (float)build_ChlorophyllExtractor.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_ChlorophyllExtractor.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Energy-only panel for the wear station.
	/// </summary>
	public void ToggleOn_WearStation(GardenItem _build, Build_WearStation _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_WearStation = _extraBuild;
			menu_energy.SetActive(value: true);
			onUpdateEvent.AddListener(Update_WearStation);
		}
	}

	private void Update_WearStation()
	{
		energyProgressBar.fillAmount = (float)build_WearStation.energy / (float)build_WearStation.maxEnergy;
		energyQuantityText.text = ShortScale.ParseInt(build_WearStation.energy, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// The icon comes from GetBiomeItemDrop once, at toggle time; Update_Build_BeeHive only
	/// refreshes the bar and count.
	/// </summary>
	public void ToggleOn_Build_BeeHive(GardenItem _build, Build_BeeHive _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_BeeHive = _extraBuild;
			capacityItemImage.gameObject.SetActive(value: true);
			capacityItemImage.sprite = _extraBuild.GetBiomeItemDrop().itemIcon;
			menu_capacity.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Build_BeeHive);
		}
	}

	private void Update_Build_BeeHive()
	{
		// Same current-over-maximum ratio as the other capacity updaters. For example, 6 of 20
		// fills 0.3.
		capacityProgressBar.fillAmount = (float)build_BeeHive.currCapacity / ((float)build_BeeHive.maxCapacity * 1f);
		capacityQuantityText.text = ShortScale.ParseInt(build_BeeHive.currCapacity, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Shows the no-limit panel without setting an icon. Update_Build_AutoFeeder sets it each frame
	/// from itemToFeedInfo, so a change of feed item is picked up.
	/// </summary>
	public void ToggleOn_Build_AutoFeeder(GardenItem _build, Build_AutoFeeder _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_AutoFeeder = _extraBuild;
			menu_capacityNoLimit.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Build_AutoFeeder);
		}
	}

	private void Update_Build_AutoFeeder()
	{
		// With no feed item set, the icon and count keep their previous values from whichever
		// building last used this panel.
		if (build_AutoFeeder.itemToFeedInfo != null)
		{
			capacityNoLimitItemIconsBar.sprite = build_AutoFeeder.itemToFeedInfo.itemIcon;
			capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_AutoFeeder.currQuantity, 3, 10000, showThousands: true);
		}
	}

	/// <summary>
	/// Island variant of the auto feeder, with the same null check and per-frame icon refresh.
	/// </summary>
	public void ToggleOn_Build_AutoFeederIsland(GardenItem _build, Build_AutoFeederIsland _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_AutoFeederIsland = _extraBuild;
			menu_capacityNoLimit.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Build_AutoFeederIsland);
		}
	}

	private void Update_Build_AutoFeederIsland()
	{
		if (build_AutoFeederIsland.itemToFeedInfo != null)
		{
			capacityNoLimitItemIconsBar.sprite = build_AutoFeederIsland.itemToFeedInfo.itemIcon;
			capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_AutoFeederIsland.currQuantity, 3, 10000, showThousands: true);
		}
	}

	/// <summary>
	/// Reuses the research panel: the icon becomes the creature being cloned, and the bar shows
	/// clones made so far.
	/// </summary>
	public void ToggleOn_Build_CauldronOfferings(GardenItem _build, Build_CauldronOfferings _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_CauldronOfferings = _extraBuild;
			menu_research.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Build_CauldronOfferings);
		}
	}

	private void Update_Build_CauldronOfferings()
	{
		if (build_CauldronOfferings.creatureToCloneInfo != null)
		{
			researchIconImage.sprite = build_CauldronOfferings.creatureToCloneInfo.itemIcon;
			// Clones done over the per-creature limit. For example, currCreatureInMachine 3 with
			// maxClonesPerCreature 10 fills 0.3.
			float num = (float)build_CauldronOfferings.currCreatureInMachine / (float)build_CauldronOfferings.maxClonesPerCreature;
			researchProgressBar.fillAmount = num;
		}
	}

	/// <summary>
	/// Reuses the research panel to show the item being fused and how far the fuse has progressed.
	/// </summary>
	public void ToggleOn_Build_Fuser(GardenItem _build, Build_Fuser _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Fuser = _extraBuild;
			menu_research.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Build_Fuser);
		}
	}

	private void Update_Build_Fuser()
	{
		if (build_Fuser.itemFusing != null)
		{
			researchIconImage.sprite = build_Fuser.itemFusing.itemIcon;
			// Elapsed share of the fuse. For example, timeOfFuse 8 with _timeOfFuse 2 remaining
			// gives 0.75.
			float num = (build_Fuser.timeOfFuse - build_Fuser._timeOfFuse) / build_Fuser.timeOfFuse;
			researchProgressBar.fillAmount = num;
		}
	}

	/// <summary>
	/// No-limit panel with the fixed icon of item list entry 140, shared with the spreader,
	/// throttle and reception tower. Only the count changes per frame.
	/// </summary>
	public void ToggleOn_Build_ResourceAmplifier(GardenItem _build, Build_ResourceAmplifier _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_ResourceAmplifier = _extraBuild;
			menu_capacityNoLimit.SetActive(value: true);
			capacityNoLimitItemIconsBar.sprite = ItemList.instance.itemList[140].itemIcon;
			onUpdateEvent.AddListener(Update_Build_ResourceAmplifier);
		}
	}

	private void Update_Build_ResourceAmplifier()
	{
		capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_ResourceAmplifier.currQuantity, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Same fixed-icon, count-only display as the resource amplifier, reading the spreader's
	/// currQuantity.
	/// </summary>
	public void ToggleOn_Build_Spreader(GardenItem _build, Build_Spreader _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Spreader = _extraBuild;
			menu_capacityNoLimit.SetActive(value: true);
			capacityNoLimitItemIconsBar.sprite = ItemList.instance.itemList[140].itemIcon;
			onUpdateEvent.AddListener(Update_Build_Spreader);
		}
	}

	private void Update_Build_Spreader()
	{
		capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_Spreader.currQuantity, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Same fixed-icon, count-only display, reading the throttle's currQuantity.
	/// </summary>
	public void ToggleOn_Build_Throttle(GardenItem _build, Build_Throttle _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Throttle = _extraBuild;
			menu_capacityNoLimit.SetActive(value: true);
			capacityNoLimitItemIconsBar.sprite = ItemList.instance.itemList[140].itemIcon;
			onUpdateEvent.AddListener(Update_Build_Throttle);
		}
	}

	private void Update_Build_Throttle()
	{
		capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_Throttle.currQuantity, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// The icon is taken from itemInBuild once, at toggle time, and is not refreshed if that item
	/// changes while the panel is open.
	/// </summary>
	public void ToggleOn_Build_CauldronSpirits(GardenItem _build, Build_CauldronSpirits _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_CauldronSpirits = _extraBuild;
			menu_capacityNoLimit.SetActive(value: true);
			capacityNoLimitItemIconsBar.sprite = build_CauldronSpirits.itemInBuild.itemIcon;
			onUpdateEvent.AddListener(Update_Build_CauldronSpirits);
		}
	}

	private void Update_Build_CauldronSpirits()
	{
		capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_CauldronSpirits.currQuantity, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Same fixed-icon, count-only display, reading the reception tower's currQuantity.
	/// </summary>
	public void ToggleOn_Build_Receptor(GardenItem _build, Build_ReceptionTower _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_ReceptionTower = _extraBuild;
			menu_capacityNoLimit.SetActive(value: true);
			capacityNoLimitItemIconsBar.sprite = ItemList.instance.itemList[140].itemIcon;
			onUpdateEvent.AddListener(Update_Build_Receptor);
		}
	}

	private void Update_Build_Receptor()
	{
		capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_ReceptionTower.currQuantity, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Credits panel; the only value shown is the market's currCredits.
	/// </summary>
	public void ToggleOn_Build_Market(GardenItem _build, Build_Market _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Market = _extraBuild;
			menu_capacityCredits.SetActive(value: true);
			onUpdateEvent.AddListener(Update_Build_Market);
		}
	}

	private void Update_Build_Market()
	{
		capacityCreditsQuantityText.text = ShortScale.ParseInt(build_Market.currCredits, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// No-limit panel with the fixed icon of item list entry 4; the count shown is currFuel rather
	/// than a quantity.
	/// </summary>
	public void ToggleOn_Electrifier(GardenItem _build, Build_ElectrifierManual _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_Electrifier = _extraBuild;
			menu_capacityNoLimit.SetActive(value: true);
			capacityNoLimitItemIconsBar.sprite = ItemList.instance.itemList[4].itemIcon;
			onUpdateEvent.AddListener(Update_Electrifier);
		}
	}

	private void Update_Electrifier()
	{
		capacityNoLimitQuantityText.text = ShortScale.ParseInt(build_Electrifier.currFuel, 3, 10000, showThousands: true);
	}

	/// <summary>
	/// Time panel for a summoned crafter: the bar and text show the time it has left alive.
	/// </summary>
	public void ToggleOn_SummonCrafter(PetAI_MinionCrafter _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			PetAI_MinionCrafter = _extraBuild;
			menu_time.SetActive(value: true);
			onUpdateEvent.AddListener(Update_SummonCrafter);
		}
	}

	private void Update_SummonCrafter()
	{
		// For example, summonTimeAlive 30 with summonTimeAliveTotal 120 fills 0.25 and GetTime(30)
		// prints "30".
		float num = PetAI_MinionCrafter.summonTimeAlive;
		timeProgressBar.fillAmount = num / PetAI_MinionCrafter.summonTimeAliveTotal;
		timeQuantityText.text = GetTime(num);
	}

	/// <summary>
	/// Time panel for a summoned worker, with the same bar and text rules as the crafter.
	/// </summary>
	public void ToggleOn_SummonWorker(PetAI_MinionWorker _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			petAI_MinionWorker = _extraBuild;
			menu_time.SetActive(value: true);
			onUpdateEvent.AddListener(Update_SummonWorker);
		}
	}

	private void Update_SummonWorker()
	{
		float num = petAI_MinionWorker.summonTimeAlive;
		timeProgressBar.fillAmount = num / petAI_MinionWorker.summonTimeAliveTotal;
		timeQuantityText.text = GetTime(num);
	}

	/// <summary>
	/// Time panel for a summoned slayer, with the same bar and text rules as the crafter.
	/// </summary>
	public void ToggleOn_SummonSlayer(PetAI_Slayer _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			petAI_Slayer = _extraBuild;
			menu_time.SetActive(value: true);
			onUpdateEvent.AddListener(Update_SummonSlayer);
		}
	}

	private void Update_SummonSlayer()
	{
		float num = petAI_Slayer.summonTimeAlive;
		timeProgressBar.fillAmount = num / petAI_Slayer.summonTimeAliveTotal;
		timeQuantityText.text = GetTime(num);
	}

	/// <summary>
	/// Opens two no-number panels side by side: the first for water and the second for fertilizer.
	/// Icon colours and sprites are chosen here only. Update_CropPlot refreshes just the two bars,
	/// so the grey or white state stays as it was at toggle time.
	/// </summary>
	public void ToggleOn_CropPlot(Build_CropPlot _extraBuild)
	{
		if (!CanNotShowUIs())
		{
			isViewingThing = true;
			build_CropPlot = _extraBuild;
			menu_capacityNoNumber.SetActive(value: true);
			capacityNoNumberItemIcon.sprite = ItemList.instance.itemList[140].itemIcon;
			// A plot with waterLevel 0 shows a grey water icon; any other level shows it white.
			if (build_CropPlot.waterLevel == 0)
			{
				capacityNoNumberItemIcon.color = Color.grey;
			}
			else
			{
				capacityNoNumberItemIcon.color = Color.white;
			}
			menu_capacityNoNumber2.SetActive(value: true);
			// With no fertilizer, the second slot shows the fixed icon of item list entry 145 in
			// grey. Otherwise it shows the fertilizer's own icon in white.
			if (build_CropPlot.fertilizerItemInfo == null)
			{
				capacityNoNumberItemIcon2.color = Color.grey;
				capacityNoNumberItemIcon2.sprite = ItemList.instance.itemList[145].itemIcon;
			}
			else
			{
				capacityNoNumberItemIcon2.color = Color.white;
				capacityNoNumberItemIcon2.sprite = build_CropPlot.fertilizerItemInfo.itemIcon;
			}
			onUpdateEvent.AddListener(Update_CropPlot);
		}
	}

	private void Update_CropPlot()
	{
		// Water is measured against a fixed scale of 30, so waterLevel 15 fills half the bar.
		capacityNoNumberProgressBar.fillAmount = (float)build_CropPlot.waterLevel / 30f;
		if (build_CropPlot.fertilizerItemInfo != null)
		{
			// Remaining fertilizer time over that fertilizer's full duration. For example, 45 of
			// 90 fills 0.5. With no fertilizer the bar is emptied.
			capacityNoNumberProgressBar2.fillAmount = (float)build_CropPlot._fertilizerDuration / (float)build_CropPlot.fertilizerItemInfo.cropFertilizerDuration;
		}
		else
		{
			capacityNoNumberProgressBar2.fillAmount = 0f;
		}
	}

	/// <summary>
	/// Formats seconds for the time panel in three ranges; ToString uses the current culture, so
	/// the decimal separator can vary.
	/// </summary>
	private string GetTime(float _time)
	{
		// At 60 or more, the value is truncated to whole minutes. For example, 125.7 becomes 125,
		// then 125 / 60 = 2, giving "2m".
		if (_time >= 60f)
		{
			return ((int)_time / 60).ToString() + "m";
		}
		// Between 1 and 60, exclusive, the value is rounded to whole seconds with no unit. For
		// example, 59.6 prints "60".
		if (_time < 60f && _time > 1f)
		{
			return _time.ToString("F0");
		}
		// At 1 or below, including zero and negative values, one decimal place is kept. For
		// example, 0.46 prints "0.5" and exactly 1 prints "1.0".
		return _time.ToString("F1");
	}
}

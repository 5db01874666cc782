/*
 * Runs a garden plot building with several crop slots, grows them one tick at a time and handles
 * the player's seed, water and fertilizer actions. AddTicks checks water or wetting weather,
 * advances each planted slot, and swaps its mesh and texture by growth phase. When a slot
 * finishes, it spawns a harvestable prop and clears the slot. waterLevel, fertilizerIndex and
 * _fertilizerDuration are shared by every path, and together they pick the soil texture. SaveData
 * and LoadData store each slot under keys built from the garden item's name, build id and slot
 * index, and the heat methods scan nearby Build_Heater components to set hasHeat.
 */
using System.Collections;
using UnityEngine;
using I2.Loc;

public class Build_CropPlot : MonoBehaviour
{
    /// <summary>
    /// One growth slot. It is empty when cropItemInfo is null, growing while cropItemInfo is set,
    /// and holding a harvestable prop while readyToHarvestCrop is set. cropItemInfo is cleared at
    /// harvest, but readyToHarvestCrop stays until that prop object is gone.
    /// </summary>
    [System.Serializable] public class Crop
    {
        public ItemInfo cropItemInfo;
        public int currTicks;
        public int maxTicks;
        public int currDry;
        public GameObject cropGroup;
        public MeshFilter cropMeshFilter;
        public Renderer cropMeshMaterial;
        /// <summary>
        /// Once set, this blocks new planting in the slot through the null check in TryPlaceSeed.
        /// </summary>
        public GameObject readyToHarvestCrop;
        /// <summary>
        /// Copied from cropItemInfo at harvest so SaveData can store which item the waiting prop
        /// came from.
        /// </summary>
        public ItemInfo seedItemInfo;

    }

    /// <summary>
    /// A seed is only accepted when its ItemInfo.cropPlotType equals this value.
    /// </summary>
    public int cropPlotType;

    public LayerMask groundLayer;
    /// <summary>
    /// Each AddTicks call in weather that doesn't wet crops takes 1 off this, clamped at 0.
    /// Watering adds 30.
    /// </summary>
    public int waterLevel;
    public Crop[] crops;

    [Space(20)]
    public GardenItem gardenItem;
    public Interactable interactable;
    /// <summary>
    /// Prefab that DryPlant spawns in place of a crop.
    /// </summary>
    public PropConfig plantDried;
    /// <summary>
    /// Indexed by fertilizerIndex, where 0 means no fertilizer. Both lists need an entry for every
    /// cropFertilizerIndex an item can carry.
    /// </summary>
    public Texture2D[] dryTexturesList;
    public Texture2D[] wetTexturesList;
    public Renderer soilBlock;


    /// <summary>
    /// Zero means no fertilizer. In AddTicks, 1 gives a chance of a larger yield and 2 gives a
    /// chance of faster growth.
    /// </summary>
    public int fertilizerIndex;
    public ItemInfo fertilizerItemInfo;
    /// <summary>
    /// Counts harvests, not ticks: it only drops when a slot finishes in AddTicks.
    /// </summary>
    public int _fertilizerDuration;
    public GameObject waterParticles;
    /// <summary>
    /// Lets day-growing crops also grow at night, and stops night-only crops from growing at night.
    /// </summary>
    public bool hasHeat;
    void Start()
    {
    }


    /// <summary>
    /// Advances every planted slot by one tick. Growth needs waterLevel &gt; 0 or weather that can
    /// wet crops, and each crop also needs the right time of day. Afterwards water is spent or kept
    /// depending on the weather. The water check comes before the decrement, so watering once (30)
    /// gives 30 dry-weather ticks of growth before the plot stops.
    /// </summary>
    public void AddTicks()
    {
        if (waterLevel > 0 || DayNightCycle.instance.currWeatherInfo.canWetCrops)
        {
            int seedsBonusDays = 0; //Plot de cultivo (y otras build cuando verifiquen) cérifica si este cultivo tiene una bonificación de velocidad
            // One roll per call, shared by all slots: with fertilizer 2 active, half the calls add
            // one extra tick to every growing crop.
            if (_fertilizerDuration > 0 && fertilizerIndex == 2 && Random.value <= 0.50f)
            {
                seedsBonusDays++;
            }
            for (int l = 0; l < crops.Length; l++)
            {
                Crop _capaCultivo = crops[l];
                if (_capaCultivo.cropItemInfo != null)
                {
                    // ¿puede crecer de día o crecer de noche?
                    bool canGrowNow = (_capaCultivo.cropItemInfo.cropGrowAtDay && DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Day) ||
                                    (_capaCultivo.cropItemInfo.cropGrowAtDay && DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Night && hasHeat) ||
                                    (_capaCultivo.cropItemInfo.cropGrowAtNight && DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Night && !hasHeat);


                    if (canGrowNow)
                    {
                        _capaCultivo.currTicks += 1 + seedsBonusDays;

                        // Example: maxTicks 10, currTicks 8, speed bonus rolled, so 8 + 1 + 1 = 10
                        // and the crop is harvested this tick.
                        if (_capaCultivo.currTicks >= _capaCultivo.maxTicks)
                        { //una vez termine la capa de plantar
                            print(_capaCultivo.cropItemInfo.GetCropPropInfo());
                            // The small random x/z offset keeps props from overlapping exactly
                            // when several come from one plot.
                            PropConfig _propGen = Instantiate(_capaCultivo.cropItemInfo.GetCropPropInfo(), _capaCultivo.cropGroup.transform.position +
                            new Vector3(Random.Range(-0.01f, 0.01f), 0, Random.Range(-0.01f, 0.01f)), Quaternion.identity);

                            _capaCultivo.readyToHarvestCrop = _propGen.gameObject;
                            // Reparenting puts the prop under the island's prop container rather
                            // than under this plot.
                            _capaCultivo.readyToHarvestCrop.transform.SetParent(gardenItem.IPG.propsInIslandParent);

                            TakeOutResource toR = _capaCultivo.readyToHarvestCrop.GetComponent<TakeOutResource>();
                            // Added to the prop's current mult_PropFromCrop. It stays 0 unless
                            // fertilizer 1 wins its 35% roll, which adds 0.25.
                            float fertilizerMult = 0f;
                            if (_fertilizerDuration > 0)
                            {
                                // Each harvest uses up one use of fertilizer while any remain. The
                                // branch below only runs on a harvest after the count has already
                                // reached 0.
                                _fertilizerDuration--;
                                if (fertilizerIndex == 1 && Random.value <= 0.35f)
                                {
                                    fertilizerMult += 0.25f;
                                }
                            }
                            else
                            {
                                fertilizerItemInfo = null;
                                // The index is reset before the texture lookup, so the soil
                                // switches back to the unfertilized entry 0.
                                fertilizerIndex = 0;
                                Texture2D texSleccionado = waterLevel == 0 && !DayNightCycle.instance.currWeatherInfo.canWetCrops ? dryTexturesList[fertilizerIndex] : wetTexturesList[fertilizerIndex];
                                soilBlock.material.SetTexture("_TopTexture", texSleccionado);
                                soilBlock.material.SetTexture("_SideTexture", texSleccionado);
                            }

                            toR.mult_PropFromCrop += fertilizerMult;

                            // ResetCrop doesn't clear seedItemInfo or readyToHarvestCrop, so these
                            // values survive the reset for saving and harvesting.
                            _capaCultivo.seedItemInfo = _capaCultivo.cropItemInfo;

                            ResetCrop(l);
                        }
                        else
                        { //cambiar de fase
                            // Integer division maps progress to a phase. Example: currTicks 5, 4
                            // phases, maxTicks 10 gives 20 / 10 = 2. This branch only runs while
                            // currTicks < maxTicks, so the result stays below cropPhases.Length.
                            int _cropPhaseNumber = (_capaCultivo.currTicks * _capaCultivo.cropItemInfo.cropPhases.Length) / _capaCultivo.maxTicks;

                            _capaCultivo.cropMeshFilter.mesh = _capaCultivo.cropItemInfo.cropPhases[_cropPhaseNumber].cropMesh;
                            _capaCultivo.cropMeshMaterial.material.SetTexture("_BaseMap", _capaCultivo.cropItemInfo.cropPhases[_cropPhaseNumber].cropTexture);
                        }
                    }
                }
            }


        }

        // Weather that wets crops keeps the water level unchanged and forces the wet texture.
        // Otherwise water drains by one per call.
        if (!DayNightCycle.instance.currWeatherInfo.canWetCrops)
        {
            waterLevel--;
            if (waterLevel <= 0)
            {
                waterLevel = 0;
                Texture2D texSleccionado = dryTexturesList[fertilizerIndex];
                soilBlock.material.SetTexture("_TopTexture", texSleccionado);
                soilBlock.material.SetTexture("_SideTexture", texSleccionado);
            }
        }
        else
        {
            Texture2D texSleccionado = wetTexturesList[fertilizerIndex];
            soilBlock.material.SetTexture("_TopTexture", texSleccionado);
            soilBlock.material.SetTexture("_SideTexture", texSleccionado);
        }

    }

    /// <summary>
    /// Applies the selected hotbar item to the plot. Only one action runs, tried in order: seed,
    /// then water (item 140), then fertilizer. A plantable item therefore never reaches the water
    /// or fertilizer branches.
    /// </summary>
    public void TryPlaceSeed()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            return;
        }
        ItemInfo _itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (_itemInfo != null)
        {
            if (_itemInfo.canBePlanted)
            { //Si es semilla
                // A seed of the wrong plot type plays the cancel sound and uses nothing.
                if (cropPlotType != _itemInfo.cropPlotType)
                {
                    AudioManager2.instance.PlaySound("Cancel");
                    return;
                }

                // Plants in the first free slot only and returns. If every slot is growing or
                // holds a harvestable prop, nothing happens.
                for (int l = 0; l < crops.Length; l++)
                {
                    Crop _capaCultivo = crops[l];
                    // Both must be empty: a finished crop whose prop hasn't been collected still
                    // holds the slot.
                    if (_capaCultivo.cropItemInfo == null && _capaCultivo.readyToHarvestCrop == null)
                    {
                        _capaCultivo.cropGroup.SetActive(true);

                        _capaCultivo.cropItemInfo = _itemInfo;
                        _capaCultivo.cropMeshFilter.mesh = _itemInfo.cropPhases[0].cropMesh;
                        _capaCultivo.cropMeshMaterial.material.SetTexture("_BaseMap", _itemInfo.cropPhases[0].cropTexture);
                        _capaCultivo.maxTicks = _itemInfo.cropMaxTicks;
                        // The seed is removed from the inventory only after the slot has been set
                        // up, so a full plot uses no seed.
                        InventoryManager.instance.RemoveItemFromInv(_itemInfo, 1, true);
                        AudioManager2.instance.PlaySound("Build_CropPlot_ApplySeed");

                        SteamIntegration.instance.UnlockAchievement("Only the book and the child are left", 17);

                        UpdateKeyTips();
                        return;
                    }
                }
            }
            else if (waterLevel < 15 && _itemInfo.itemID == 140)
            {
                waterLevel += 30;
                InventoryManager.instance.RemoveItemFromInv(ItemList.instance.itemList[140], 1, true);
                soilBlock.material.SetTexture("_TopTexture", wetTexturesList[fertilizerIndex]);
                soilBlock.material.SetTexture("_SideTexture", wetTexturesList[fertilizerIndex]);
                AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
                Instantiate(waterParticles, transform.position + new Vector3(0, 1f, 0), Quaternion.identity);
                UpdateKeyTips();

            }
            else if (_itemInfo.cropFertilizerIndex != 0 && fertilizerIndex == 0)
            {
                fertilizerItemInfo = _itemInfo;
                fertilizerIndex = fertilizerItemInfo.cropFertilizerIndex;
                _fertilizerDuration = _itemInfo.cropFertilizerDuration;
                InventoryManager.instance.RemoveItemFromInv(ItemList.instance.itemList[_itemInfo.itemID], 1, true);
                // Soil shows dry only when there is no water and the weather isn't wetting crops.
                // Otherwise it shows wet, both in the new fertilizer's variant.
                Texture2D texSleccionado = (waterLevel == 0 && !DayNightCycle.instance.currWeatherInfo.canWetCrops) ? dryTexturesList[fertilizerIndex] : wetTexturesList[fertilizerIndex];
                soilBlock.material.SetTexture("_TopTexture", texSleccionado);
                soilBlock.material.SetTexture("_SideTexture", texSleccionado);

                AudioManager2.instance.PlaySound("Build_CropPlot_ApplyFertilizer");
                UpdateKeyTips();
            }


        }
    }

    /// <summary>
    /// Plants into a given slot with no inventory, plot-type or occupancy checks. The caller must
    /// pass a valid index and a plantable item.
    /// </summary>
    public void AddSeeds_Structure(int _cropIndex, ItemInfo _itemInfo)
    {
        Crop _capaCultivo = crops[_cropIndex];

        _capaCultivo.cropGroup.SetActive(true);

        _capaCultivo.cropItemInfo = _itemInfo;
        _capaCultivo.cropMeshFilter.mesh = _itemInfo.cropPhases[0].cropMesh; //mesh
        _capaCultivo.cropMeshMaterial.material.SetTexture("_BaseMap", _itemInfo.cropPhases[0].cropTexture);
        _capaCultivo.maxTicks = _itemInfo.cropMaxTicks;

    }

    /// <summary>
    /// Sets fertilizer without the single-fertilizer check that TryPlaceSeed applies, so any active
    /// fertilizer is replaced.
    /// </summary>
    public void AddFertilizer_Structure(ItemInfo _itemInfo)
    {
        fertilizerItemInfo = _itemInfo;
        fertilizerIndex = fertilizerItemInfo.cropFertilizerIndex;
        _fertilizerDuration = _itemInfo.cropFertilizerDuration;
        Texture2D texSleccionado = (waterLevel == 0 && !DayNightCycle.instance.currWeatherInfo.canWetCrops) ? dryTexturesList[fertilizerIndex] : wetTexturesList[fertilizerIndex];
        soilBlock.material.SetTexture("_TopTexture", texSleccionado);
        soilBlock.material.SetTexture("_SideTexture", texSleccionado);
    }

    /// <summary>
    /// Adds water with no 15-level limit and no inventory cost.
    /// </summary>
    public void AddWater_Structure()
    {
        waterLevel += 30;
        soilBlock.material.SetTexture("_TopTexture", wetTexturesList[fertilizerIndex]);
        soilBlock.material.SetTexture("_SideTexture", wetTexturesList[fertilizerIndex]);
        Instantiate(waterParticles, transform.position + new Vector3(0, 1f, 0), Quaternion.identity);
    }


    /// <summary>
    /// Makes a slot growable again. readyToHarvestCrop and seedItemInfo are left as they are, so a
    /// harvestable prop keeps the slot blocked.
    /// </summary>
    void ResetCrop(int _index)
    {
        Crop _capaCultivo = crops[_index];
        _capaCultivo.cropItemInfo = null;
        _capaCultivo.cropGroup.SetActive(false);
        _capaCultivo.currTicks = 0;
        _capaCultivo.maxTicks = 0;
        _capaCultivo.currDry = 0;
    }
    /// <summary>
    /// Spawns the dried-plant prop in the slot's position and resets the slot. The slot then stays
    /// blocked until that prop object is gone.
    /// </summary>
    void DryPlant(int _index)
    {
        Crop _capaCultivo = crops[_index];
        _capaCultivo.readyToHarvestCrop = Instantiate(plantDried, _capaCultivo.cropGroup.transform.position, Quaternion.identity).gameObject;
        MatTintColor _matTCPrefab = _capaCultivo.readyToHarvestCrop.GetComponent<MatTintColor>();
        for (int r = 0; r < _matTCPrefab.spriteRenderer.Length; r++)
        {
        }
        ResetCrop(_index);
    }

    /// <summary>
    /// Registers this plot with the first CropsTimeManager on this object or its parents. Does
    /// nothing if there is none.
    /// </summary>
    public void AddToIslandCropsList()
    {
        CropsTimeManager _ctm = GetComponentInParent<CropsTimeManager>();
        if(_ctm != null)
        {
            _ctm.AddCropPlot(this);
        }
    }

    public void RemoveToIslandCropsList()
    {
        CropsTimeManager _ctm = GetComponentInParent<CropsTimeManager>();
        if (_ctm != null)
        {
            _ctm.RemoveCropPlot(this);
        }
    }

    /// <summary>
    /// Opens the plot's UI panel and sets the interact hint. The conditions follow TryPlaceSeed's
    /// order and limits, so a change to one must be made in the other.
    /// </summary>
    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_CropPlot(this);
        if(InventoryManager.instance.selectedHotbarSlot == null)
        {
            interactable.interactHint = "";
            return;
        }
        ItemInfo _itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (_itemInfo != null)
        {
            if (_itemInfo.canBePlanted)
            { //Si es semilla
                if (cropPlotType != _itemInfo.cropPlotType)
                {
                    interactable.interactHint = "";
                    return;
                }
                // A matching seed shows the plant hint even when every slot is taken.
                string term = "Actions/Plant seed";
                interactable.interactHint = LocalizationManager.GetTranslation_TermIfNull(term, fallbackNullvalue: "Plant seed");

                return;
            }
            else if (waterLevel < 15 && _itemInfo.itemID == 140)
            {
                string term = "Actions/Add water";
                interactable.interactHint = LocalizationManager.GetTranslation_TermIfNull(term, fallbackNullvalue: "Add water");
            }
            else if (_itemInfo.cropFertilizerIndex != 0 && fertilizerIndex == 0)
            {
                string term = "Actions/Apply fertilizer";
                interactable.interactHint = LocalizationManager.GetTranslation_TermIfNull(term, fallbackNullvalue: "Apply fertilizer");
            }
            else
            {
                interactable.interactHint = "";
            }

        }
        else
        {
            interactable.interactHint = "";
        }
    }

    /// <summary>
    /// Turns off the two panels without numbers on the shared extra-builds UI manager.
    /// </summary>
    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoNumber();
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoNumber2();
    }

    /// <summary>
    /// Saves each slot in one of three states and deletes the keys of the other states. LoadData
    /// decides what to restore by KeyExists, so old keys from an earlier state would otherwise
    /// bring back a crop or prop that no longer exists.
    /// </summary>
    public void SaveData()
    {

        for (int i = 0; i < crops.Length; i++)
        {
            // A harvestable prop takes priority: only the seed id and the yield multiplier are
            // kept, not the growth ticks.
            if (crops[i].readyToHarvestCrop != null)
            {
                gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_readyToHarvestSeedIndex", crops[i].seedItemInfo.itemID);
                gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_MultPropFromCrop", crops[i].readyToHarvestCrop.GetComponent<TakeOutResource>().mult_PropFromCrop);

                gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_cropItemInfo");
                gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_currTicks");

            }
            else if(crops[i].readyToHarvestCrop == null && crops[i].cropItemInfo != null)
            {
                gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_cropItemInfo", crops[i].cropItemInfo.itemID);
                gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_currTicks", crops[i].currTicks);

                gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_readyToHarvestSeedIndex");
                gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_MultPropFromCrop");

            }
            else
            {
                gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_readyToHarvestSeedIndex");
                gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_MultPropFromCrop");

                gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_cropItemInfo");
                gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_currTicks");

            }
        }

        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CropPlot_waterLevel", waterLevel);
        // -1 marks "no fertilizer", matching the default LoadData uses.
        if (fertilizerItemInfo == null)
        {
            gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CropPlot_fertilizerItemID", -1);
        }
        else
        {
            gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CropPlot_fertilizerItemID", fertilizerItemInfo.itemID);
        }
         
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CropPlot_fertilizerDuration", _fertilizerDuration);

    }



    /// <summary>
    /// Restores plot-wide values, then each slot, then the soil texture. It needs ItemList and
    /// DayNightCycle instances, and uses item ids as indexes into ItemList.instance.itemList.
    /// </summary>
    public void LoadData()
    {

        // Loaded without a default, unlike the fertilizer id.
        waterLevel = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CropPlot_waterLevel");
        int fertIndex = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CropPlot_fertilizerItemID", -1);
        if (fertIndex >= 0)
        {
            // fertilizerIndex comes from the item again, not from the saved data.
            fertilizerItemInfo = ItemList.instance.itemList[fertIndex];
            fertilizerIndex = fertilizerItemInfo.cropFertilizerIndex;
        }
        else
        {
            fertilizerIndex = 0;
        }
          
        _fertilizerDuration = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CropPlot_fertilizerDuration");

        for (int i = 0; i < crops.Length; i++)
        {
            if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_cropItemInfo"))
            {
                int _cropItemInfoIndex = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_cropItemInfo");
                crops[i].cropItemInfo = ItemList.instance.itemList[_cropItemInfoIndex];

                crops[i].currTicks = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_currTicks");
                // maxTicks isn't saved. It is taken from the item, so a changed cropMaxTicks
                // changes the progress of a saved crop.
                crops[i].maxTicks = crops[i].cropItemInfo.cropMaxTicks;

                //Cambiar de fase y vuelve a ser igual al OnTick
                int _cropPhaseNumber = crops[i].currTicks * crops[i].cropItemInfo.cropPhases.Length / crops[i].maxTicks;


                crops[i].cropMeshFilter.mesh = crops[i].cropItemInfo.cropPhases[_cropPhaseNumber].cropMesh;
                crops[i].cropMeshMaterial.material.SetTexture("_BaseMap", crops[i].cropItemInfo.cropPhases[_cropPhaseNumber].cropTexture);

                crops[i].cropGroup.SetActive(true);
            }
            // Both key sets are checked on their own, but SaveData only ever writes one set per
            // slot.
            if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_readyToHarvestSeedIndex"))
            {
                int _seedItemInfoId = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_readyToHarvestSeedIndex");
                PropConfig _propGen = Instantiate(
                ItemList.instance.itemList[_seedItemInfoId].GetCropPropInfo(), 
                crops[i].cropGroup.transform.position + new Vector3(Random.Range(-0.01f, 0.01f), 0, Random.Range(-0.01f, 0.01f)), 
                Quaternion.identity);

                crops[i].seedItemInfo = ItemList.instance.itemList[_seedItemInfoId];
                crops[i].readyToHarvestCrop = _propGen.gameObject;
                crops[i].readyToHarvestCrop.transform.SetParent(gardenItem.IPG.propsInIslandParent);
                // A missing multiplier key falls back to 1.
                crops[i].readyToHarvestCrop.GetComponent<TakeOutResource>().mult_PropFromCrop = gardenItem.es3File.Load<float>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + i.ToString() + "build_CropPlot_MultPropFromCrop", 1f);
            }


        }
        Texture2D texSleccionado = waterLevel == 0 && !DayNightCycle.instance.currWeatherInfo.canWetCrops ? dryTexturesList[fertilizerIndex] : wetTexturesList[fertilizerIndex];
        soilBlock.material.SetTexture("_TopTexture", texSleccionado);
        soilBlock.material.SetTexture("_SideTexture", texSleccionado);
    }





    /// <summary>
    /// Heat is turned on at once. Turning it off goes through a scan in RemoveHeat.
    /// </summary>
    public void AddHeat()
    {
        hasHeat = true;
    }

    /// <summary>
    /// Runs DoRemoveHeat as a coroutine, so hasHeat stays unchanged until the next frame.
    /// </summary>
    public void RemoveHeat()
    {
        StartCoroutine(DoRemoveHeat());
    }
    /// <summary>
    /// After a one-frame wait, hasHeat becomes true if any collider on the "Build" layer within 10
    /// units carries at least one Build_Heater, and false otherwise.
    /// </summary>
    IEnumerator DoRemoveHeat()
    {
        yield return null;
        bool hasHeatInside = false;
        Collider[] colliders = Physics.OverlapSphere(transform.position, 10, LayerMask.GetMask("Build"));
        foreach (var hit in colliders)
        {
            Build_Heater[] build_Heater = hit.GetComponents<Build_Heater>();
            if (build_Heater.Length >= 1)
            {
                hasHeatInside = true;
                break;
            }
        }
        hasHeat = hasHeatInside;

    }

    /// <summary>
    /// Calls UpdateHeat on every Build_Heater attached to a "Build" layer collider within 10 units.
    /// A heater with several colliders in range is called once per collider.
    /// </summary>
    public void FindNearAddicionalHeaters()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 10, LayerMask.GetMask("Build"));
        foreach (var hit in colliders)
        {
            Build_Heater[] _build_Heater;
            _build_Heater = hit.GetComponents<Build_Heater>();
            for (int i = 0; i < _build_Heater.Length; i++)
            {
                if (_build_Heater[i] != null)
                {
                    _build_Heater[i].UpdateHeat();
                }
            }

        }
    }


}

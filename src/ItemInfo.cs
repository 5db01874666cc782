/*
 * Holds one item's configuration as a ScriptableObject asset: crop, crafting, artifact, tool,
 * weapon, food, fishing rod, egg, summon and tooltip settings, plus action methods that use them.
 * Most action methods read InventoryManager.instance.itemsInInv[itemID], play "Cancel" and stop
 * when the count is zero or less. Otherwise they remove one unit and pass the work to a scene
 * singleton such as StatusManager, CaveManager or PlayerWeaponManager. Public methods take no
 * argument or one int or float, the shapes a UnityEvent persistent listener can call, so the
 * click, pickup and hotbar events can target them. The only asset data these methods write is each
 * CropProp.prob.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "New Item Info", menuName = "Item Info")]
public class ItemInfo : ScriptableObject
{
    /// <summary>
    /// Nothing in this class invokes these events; they hold listeners set on the asset for other
    /// code to invoke.
    /// </summary>
    public UnityEvent onPickupEvent;
    public UnityEvent onLeftClickEvent;
    public UnityEvent onRightClickEvent;

    public UnityEvent onHotbarSelectEvent;
    public UnityEvent onHotbarDeselectEvent;

    public bool canBeDoubledByChest = true;

    /// <summary>
    /// Index into InventoryManager.instance.itemsInInv; every consuming action checks the count at
    /// this index before it does anything.
    /// </summary>
    public int itemID = 0;
    public string itemName;
    [TextArea(3, 5)]
    public string itemDesc;
    public ItemType itemType = ItemType.Material;

    public int itemTypeIndex = 0; //the order of the object in the array

    public Sprite itemIcon;

    public bool canBeCloned;
    public bool canBeCauldronOffered;



    [Header("---- INV ACTIONS ----")]
    public bool canEat = false;
    public bool canEquip = false;
    public bool canLeftClick = false;
    public bool canRightClick = false;
    public float timeToRightClick;
    public string rightClickActionName;
    public string sfx_RightClick;

    [Header("---- CROP ----")]
    public bool canBePlanted = false;
    public bool cropGrowAtDay = true;
    public bool cropGrowAtNight = false;
    public int cropPlotType; //1 = Small Plot, 2 = Big Plot

    public int cropMaxTicks;

    //1 is poop fert
    public int cropFertilizerIndex;
    public int cropFertilizerDuration = 0;

    /// <summary>
    /// Weighted pool rolled by GetCropPropInfo; each entry's chance comes from its score relative
    /// to the others.
    /// </summary>
    public CropProp[] cropPossibleProps;
    public CropPhase[] cropPhases;



    [Header("---- CRAFT INFO ----")]
    public bool onlyCanCraftOnce = false;
    public ItemInfo lowerTierItemCraft;
    public ItemInfo higherTierItemCraft;
    public int biomeNeededToUnlockRecipe = 0;
    public int secondsToCraft = 1;
    public int xpWhenCrafted = 1;
    public int quantityWhenCrafted = 1;
    public ItemMaterial[] itemMaterialList;
    public TradeInBiome[] tradeInBiomesQuantity;



    [Header("---- ARTIFACT ----")]
    public int artifactIndex = -1;
    /// <summary>
    /// Passed to ArtifactsManager in ActivateArtifact, and also used as the target cave biome
    /// number in ChangeCaveBiome.
    /// </summary>
    public int artifactTier;
    public float artifactEfficiency;



    [Header("---- TOOL ----")]
    public bool isTool = false;
    public int toolIndex = 0;
    public int toolTier = 0;
    public int efficiency = 0;

    [Header("---- EXTRA DROPS ----")]
    public string[] compatiblePropNames;
    public TakeOutResource.ExtraItemDrop[] dropsExtraWhenBreakProp;    
    public EnemyHealth.ExtraItemDrop[] dropsExtraWhenKillCreature;

    public bool replaceEnemyDrops;
    public EnemyHealth.ItemDropGroup[] extraDropsReplceWhenKillEnemies;



    [Header("---- WEAPON ----")]
    public bool isWeapon = false;
    public float weaponInitialCD = 0.5f;
    public int weaponCreditsOnUse = 100;
    public ItemInfo weaponAmmoItem;
    public int weaponAmmoQuantity;
    public int weaponUseStamina;
    public WeaponInfo weaponInfo;
    public string useWeaponSound;



    [Header("---- FOOD ----")]
    public bool isFood = false;
    public bool isPotion = false;
    public bool needsStomachEmpty = false;
    /// <summary>
    /// Can_Eat passes duration with effectID to StatusManager.EffectDurationExceeded; power is the
    /// number GetItemDescription writes in place of "$$".
    /// </summary>
    public float duration;
    public float power;
    public float foodStamina = 0;
    public float foodEnergy = 0;
    public float foodHealth = 0;
    public string eatSound;


    public int creditsWhenFished = 0;



    [Header("---- FISHING ROD ----")]
    public float fishingRod_acceleration = 1;
    public int fishingRod_forcePull = 60;
    public float fishingRod_maxSpeed = 1.5f;
    /// <summary>
    /// Evaluates to 0.125.
    /// </summary>
    public float fishingRod_sizeBar = 0.25f / 2;
    public float fishingRod_catchSpeed_Fish = 1;
    public float fishingRod_catchSpeed_Treasure = 1;
    [MinMaxSlider(0, 10)]
    public Vector2 fishingRod_minMaxItems_Fish;
    [MinMaxSlider(0, 10)]
    public Vector2 fishingRod_minMaxItems_Treasure;



    [Header("---- EGG INCUBATION ----")]
    public GameObject eggAnimalGO;
    public Material eggMaterial;
    public int timeToIncubate = 2;



    [Header("---- SUMMON ----")]
    public GameObject summonGO;
    public string summonSFX = "Item_Summon_1";


    [Header("---- ISLAND BLOCK MATERIAL ----")]
    public int islandBlockMaterialIndex = 0;

    [Header("---- EXTRA TOOLTIP STATS ----")]
    public extraTooltipStat[] extraTooltipStats;


    [System.Serializable]
    public class ItemMaterial
    {
        public ItemInfo itemInfo;
        public int quantityNeeded = 1;
    }

    [System.Serializable]
    public class CropProp
    {
        public PropConfig cropProp;
        /// <summary>
        /// Overwritten by Setup_CropProp before every roll with score divided by the sum of all
        /// scores, so any stored value is replaced.
        /// </summary>
        [HideInInspector] public float prob;
        /// <summary>
        /// Relative weight, not a probability: scores 1 and 3 give chances of 0.25 and 0.75.
        /// </summary>
        public float score = 1;
    }

    [System.Serializable]
    public class CropPhase
    {
        public Mesh cropMesh;
        public Texture cropTexture;
    }

    [System.Serializable]
    public class TradeInBiome
    {
        public int biomeMult = 1;
        [MinMaxSlider(1, 1000)]
        public Vector2 tradeQuantity = new Vector2( 1, 1);
    }

    /// <summary>
    /// -1 means no status effect. GetItemDescription then shows only the item text, and the
    /// upgrade-29 shortcut in Can_Eat cannot apply. Any other value indexes
    /// StatusManager.instance.statusList.
    /// </summary>
    public int effectID = -1;
    public bool resetDurationUponEat = true;
    /// <summary>
    /// Only scales the number shown in the description text; power itself is left unchanged.
    /// </summary>
    public float powerMultToShowInTooltip = 1;

    [System.Serializable]
    public class extraTooltipStat
    {
        public Sprite statIcon;
        public Sprite statIcon2;
        public string statData;
        public Color statDataColor = Color.white;
    }

    /// <summary>
    /// Values are explicit, and Unity serializes enums as their integers, so renaming is harmless
    /// but renumbering changes what existing assets mean.
    /// </summary>
    public enum ItemType
    {
        Material = 0,
        Consumable = 1,
        Artifact = 2,
        Tool = 3,
        Weapon = 4,
        Potion = 5,
        Recipe = 6,
        Note = 7,
        Bait = 8,
        Summon = 9,
        Spell = 10,
        Seed = 11,
        Fertilizer = 12,
        Creature = 13,
        KeyObject = 14,
        Pet = 15
    }

    /// <summary>
    /// Builds the localized tooltip text. Each part is looked up under "Items/" + key, with the key
    /// itself as the fallback when no translation exists.
    /// </summary>
    public string GetItemDescription()
    {
        // No status effect: return only the translated description, or an empty string when
        // itemDesc is empty.
        if (effectID == -1)
        {
            if (itemDesc != string.Empty)
                return I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + itemDesc, itemDesc);
            else
                return "";
        }

        string itemDescPart = "";
        string statusDescPart = "";

        // The ". " separator is added only when there is item text, so an effect-only item starts
        // straight with the status text.
        if (itemDesc != string.Empty) itemDescPart = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + itemDesc, itemDesc) + ". ";

        statusDescPart = StatusManager.instance.statusList[effectID].effectDesc;
        statusDescPart = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + statusDescPart, statusDescPart);
        // The "$$" placeholder in the status text becomes power * powerMultToShowInTooltip in
        // orange bold, e.g. power 5 with multiplier 2 shows "10".
        statusDescPart = statusDescPart.Replace("$$", "<color=orange><b>" + (power * powerMultToShowInTooltip).ToString() + "</b></color>");

        return (itemDescPart + statusDescPart);
    }

    /// <summary>
    /// Base value for CalculateTotalCreditsValue and for the upgrade-41 bonus paid in Eat.
    /// </summary>
    public int creditsWhenSell = 1;

    /// <summary>
    /// Recursively sums this item's creditsWhenSell with the full value of each crafting material.
    /// Example: an item worth 2, made from A (worth 3) and B (worth 1, made from C worth 5), totals
    /// 2 + 3 + (1 + 5) = 11. Each material entry adds its value once, whatever its quantityNeeded,
    /// and an item listed in two entries is counted twice.
    /// </summary>
    public int CalculateTotalCreditsValue()
    {
        int _value = creditsWhenSell;

        List<ItemInfo> _itemMats = new List<ItemInfo>();

        for (int i = 0; i < itemMaterialList.Length; i++)
        {
            // An entry pointing at this same asset is skipped, so an item listing itself as a
            // material does not recurse into itself.
            if (itemMaterialList[i].itemInfo != this)
            {
                _itemMats.Add(itemMaterialList[i].itemInfo);
            }
        }

        foreach (ItemInfo _itemInfo in _itemMats)
        {
            _value += _itemInfo.CalculateTotalCreditsValue();
        }

        return _value;
    }

    #region CROP FUNCTIONS
    /// <summary>
    /// Normalizes scores into probabilities that sum to 1. Example: scores 2, 2 and 4 give total 8
    /// and probs 0.25, 0.25 and 0.5.
    /// </summary>
    void Setup_CropProp()
    {
        float _totalScore = 0;

        for (int prop = 0; prop < cropPossibleProps.Length; prop++)
        {
            _totalScore += cropPossibleProps[prop].score;
        }

        for (int prop = 0; prop < cropPossibleProps.Length; prop++)
        {
            cropPossibleProps[prop].prob = cropPossibleProps[prop].score / _totalScore;
        }
    }

    /// <summary>
    /// Roulette-wheel pick. It re-normalizes first, then subtracts each prob from a random roll
    /// until the roll is used up. Trace with probs 0.25 and 0.75 and roll 0.4: 0.4 - 0.25 = 0.15,
    /// index 1; 0.15 - 0.75 = -0.6, index 2; the loop stops and the index steps back to 1, the
    /// second prop.
    /// </summary>
    public PropConfig GetCropPropInfo()
    {
        Setup_CropProp();

        int _index = 0;

        float randoCheck = UnityEngine.Random.Range(0f, 1f);

        // _index ends one past the entry whose slice contained the roll, which is why it is
        // decremented after the loop.
        while (randoCheck > 0)
        {
            randoCheck -= cropPossibleProps[_index].prob;

            _index++;
        }

        _index--;

        return cropPossibleProps[_index].cropProp;
    }
    #endregion

    #region ITEM FUNCTIONS

    /// <summary>
    /// Eating needs a unit in inventory and Can_Eat to pass; either failure plays "Cancel" and
    /// changes nothing.
    /// </summary>
    public void Eat()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0)
        { AudioManager2.instance.PlaySound("Cancel"); return; }

        if (Can_Eat())
        {
            // One unit is removed before the status effect and stat gains are applied.
            InventoryManager.instance.RemoveItemFromInv(this, 1);
            StatusManager.instance.AddEffect(effectID, this);

            // A zero value skips the call entirely, so items without energy or stamina never touch
            // PlayerGarden stats.
            if (foodEnergy != 0)
                PlayerGarden.instance.AddStat_Energy(foodEnergy);
            if (foodStamina != 0)
                PlayerGarden.instance.AddStat_Stamina(foodStamina);

            AudioManager2.instance.PlaySound(eatSound);

            // With upgrade 41 active, eating also pays creditsWhenSell times the upgrade's int
            // value, e.g. 4 credits times 2 gives 8.
            if (UpgradesData.instance.GetUpgrade_Bool(41))
            {
                PlayerGarden.instance.AddCredits((creditsWhenSell * UpgradesData.instance.GetUpgrade_Int(41)));
            }
        }
        else { AudioManager2.instance.PlaySound("Cancel"); }
    }

    public void RemoveStatEffects()
    {
        StatusManager.instance.RemoveAllEffects();
    }

    /// <summary>
    /// Always true unless needsStomachEmpty is set or upgrade 29 is active. Then it is true if
    /// upgrade 29 is active, the item has an effect and that effect's duration is not yet exceeded.
    /// If not, the stat checks run only when PauseUI save_chillMode is -1, and any other mode
    /// returns true. The stamina check needs current stamina below max minus a quarter of
    /// foodStamina: max 100 and foodStamina 40 need current under 90. The energy check needs
    /// statMaxStamina below statTotalEnergy minus a quarter of foodEnergy.
    /// </summary>
    public bool Can_Eat()
    {
        // Upgrade 29 alone is enough to route every item through the checks below, even items
        // without needsStomachEmpty.
        if (needsStomachEmpty || UpgradesData.instance.GetUpgrade_Bool(29))
        {
            // This shortcut also lets eating go ahead on a full stomach, as long as the item's
            // effect duration is not yet exceeded.
            if (UpgradesData.instance.GetUpgrade_Bool(29) && effectID != -1 && !StatusManager.instance.EffectDurationExceeded(duration, effectID))
            { return true; }
            else
            {
                //If the game mode is not chill mode, then do the check, else return true
                if (PauseUI.instance.save_chillMode == -1)
                {
                    //If stamina, is less than max stamina less the food effect (divided by 4,
                    //because of the 25% transform).
                    if (foodStamina != 0 && PlayerGarden.instance.statCurrStamina < PlayerGarden.instance.statMaxStamina - (foodStamina / 4))
                    { return true; }
                    //If it has energy, etc. etc.
                    else if (foodEnergy != 0 && PlayerGarden.instance.statCurrStamina < PlayerGarden.instance.statMaxStamina - (foodStamina / 4) && PlayerGarden.instance.statMaxStamina < PlayerGarden.instance.statTotalEnergy - (foodEnergy / 4))
                    { return true; }
                    else if (foodEnergy != 0 && PlayerGarden.instance.statMaxStamina < PlayerGarden.instance.statTotalEnergy - (foodEnergy / 4))
                    { return true; }
                    else
                        return false;
                }
                else
                    return true;
            }
        }
        else
        { return true; }
    }

    /// <summary>
    /// A potion can be drunk only while its effect is not already active according to
    /// StatusManager.
    /// </summary>
    public bool Can_DrinkPotion()
    {
        if (StatusManager.instance.GetEffectState_Bool(effectID))
            return false;
        else
            return true;
    }

    public void DestroyStructure()
    {
        InteractManager.instance.DismantleStructureFromHammer();
    }

    public void SetupHandTool(int _handToolIndex)
    {
        InteractManager.instance.SetupChangeHandTool(_handToolIndex);
    }

    public void ResetHandTool(int _handToolIndex)
    {
        InteractManager.instance.ResetHandTool(_handToolIndex);
    }

    public void OpenMaterialMenu()
    {
        BuildsMaterialManager.instance.ToggleMenu(true, this, true);
    }

    public void OpenColorsMenu()
    {
        BuildsMaterialManager.instance.ToggleMenu(true, this, false);
    }
    #endregion

    #region WEAPON FUNCTIONS

    public void SetUpWeapon()
    {
        PlayerWeaponManager.instance.SetupWeapon(this);
    }

    public void ResetWeapon()
    {
        PlayerWeaponManager.instance.ResetWeapon();
    }

    public void ShootWeapon()
    {
        PlayerWeaponManager.instance.Shoot();
    }

    /// <summary>
    /// Guards against shooting again while the spell movement flag is set; this method sets the
    /// flag but never clears it.
    /// </summary>
    public void ShootWeapon_SetPlayerState_MovingBySpell()
    {
        if (PlayerGarden.instance.playerState_IsMovingBySpell)
            return;

        PlayerWeaponManager.instance.Shoot();
        PlayerGarden.instance.playerState_IsMovingBySpell = true;
    }

    public void ShootWeapon_ToggleNearLight()
    {
        PlayerWeaponManager.instance.Shoot_ToggleNearLight();
    }

    /// <summary>
    /// Clears every "Grass" prop within 9 units on the Interact layer, with a hit particle at each
    /// and a chance of a grass pickup.
    /// </summary>
    public void ShootWeapon_SavageWand()
    {
        AudioManager2.instance.PlaySound(useWeaponSound);

        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 9f, LayerMask.GetMask("Interact")))
        {
            TakeOutResource _tor = _newCollider.GetComponent<TakeOutResource>();

            if (_tor != null && _tor.propName == "Grass")
            {
                // Unity destroys objects at the end of the frame, so _tor.transform is still
                // readable for the particle and drop positions below.
                Destroy(_tor.gameObject);
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", _tor.transform.position, Quaternion.identity);

                // Random.value below 0.5 gives roughly one drop for every two grass props cleared.
                if (UnityEngine.Random.value < 0.5f)
                    ItemList.instance.SpawnItemPrefab(ItemList.instance.itemList[4], _tor.transform.position); //Item index 4 is grass
            }
        }


    }

    /// <summary>
    /// Breaks copper, iron and gold deposits within 10 units and drops their ore directly, scaled
    /// by the prop's multipliers and upgrade 1.
    /// </summary>
    public void ShootWeapon_MeltingWand()
    {
        AudioManager2.instance.PlaySound(useWeaponSound);

        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 10f, LayerMask.GetMask("Interact")))
        {
            TakeOutResource _tor = _newCollider.GetComponent<TakeOutResource>();

            if (_tor != null)
            {
                // Example: both multipliers 1 and upgrade 1 at 2 give 1 + RoundToInt(0.6) = 2,
                // then times 1.5 = 3, cast to int 3 at spawn.
                float _spawnQuantity = 1;

                _spawnQuantity *= _tor.mult_PropFromCrop * _tor.mult_IsTresure;
                _spawnQuantity += Mathf.RoundToInt(_spawnQuantity * 0.3f * UpgradesData.instance.GetUpgrade_Int(1));

                _spawnQuantity *= 1.5f;

                // The quantity is computed for every TakeOutResource in range, but only these
                // three prop names are destroyed and yield items.
                if (_tor.propName == "Copper Deposit")
                {
                    Destroy(_tor.gameObject);
                    MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", _tor.transform.position, Quaternion.identity);
                    ItemList.instance.SpawnItemPrefab(ItemList.instance.itemList[17], _tor.transform.position, (int)_spawnQuantity);
                }
                else if (_tor.propName == "Iron Deposit")
                {
                    Destroy(_tor.gameObject);
                    MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", _tor.transform.position, Quaternion.identity);
                    ItemList.instance.SpawnItemPrefab(ItemList.instance.itemList[9], _tor.transform.position, (int)_spawnQuantity);
                }
                else if (_tor.propName == "Gold Deposit")
                {
                    Destroy(_tor.gameObject);
                    MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", _tor.transform.position, Quaternion.identity);
                    ItemList.instance.SpawnItemPrefab(ItemList.instance.itemList[10], _tor.transform.position, (int)_spawnQuantity);
                }
            }
        }
    }

    public void ShootWeapon_CraftWand()
    {
        AudioManager2.instance.PlaySound(useWeaponSound);

        // Speeds up every Build_Craft within 10 units on the Build layer through its
        // AccelerateByThrottle.
        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 10f, LayerMask.GetMask("Build")))
        {
            Build_Craft _bc = _newCollider.GetComponent<Build_Craft>();
            if (_bc != null)
            {
                _bc.AccelerateByThrottle();
            }
        }
    }

    public void ShootWeapon_ChargeNearbyBuilds()
    {
        PlayerWeaponManager.instance.Shoot_ChargeNearbyBuilds();
    }

    public void ShootWeapon_SoarWand()
    {
        TelviVel.FirstPersonController.FirstPersonController.instance.DoHighJumpFromWand();
    }
    #endregion

    #region FISHING ROD FUNCTIONS
    public void SetUpFishingRod()
    {
        PlayerFishingManager.instance.SetupFishingRod(this);
    }

    public void ResetFishingRod()
    {
        PlayerFishingManager.instance.ResetFishingRod();
    }

    public void ShootFishingRod()
    {
        PlayerFishingManager.instance.Shoot();
    }
    #endregion

    #region TOOL FUNCTIONS
    public void EquipToHand()
    {
        ToolsManager.instance.EquipItemToHand(this);
    }

    public void SetSeed()
    {
        PlayerPlaceCrop.instance.SetSeed(this);
    }

    public void RemoveSeed()
    {
        PlayerPlaceCrop.instance.ResetItemInHand();
    }

    public void Update_Artifact_Backpack()
    {
        InventoryManager.instance.UpdateBackpackSpace();
    }

    public void ActivateArtifact()
    {
        ArtifactsManager.instance.SetArtifactInUse(this, artifactIndex, artifactTier);
    }

    public void ReadNote()
    {
        UI_NotesManager.instance.ToggleMenu(true, this);
    }

    public void UpdateFirstPet()
    {
        PetManager.instance.UpdateFirstPetState();
    }
    #endregion

    #region ARTIFACTS FUNCTIONS
    /// <summary>
    /// Consumes one unit to switch the player's current cave to the biome in artifactTier.
    /// </summary>
    public void ChangeCaveBiome()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        //If its not the curr cave, and its not transitioning
        if (CaveManager.instance.currCavePlayer.caveBiome != artifactTier && !CaveManager.instance.currCavePlayer.isTransitioning)
        {
            // Reached only when the target biome differs from the current one and no transition is
            // running; otherwise nothing is used up.
            InventoryManager.instance.RemoveItemFromInv(this, 1);

            CaveManager.instance.ChangeCaveBiome(artifactTier);

            AudioManager2.instance.PlaySound("Item_Lamp_ChangeBiome");
        } else { AudioManager2.instance.PlaySound("Cancel"); }
    }
    #endregion

    #region SUMMONS FUNCTIONS
    /// <summary>
    /// Only the inventory count is checked here; whether a summon happens and what it costs is left
    /// to SummonsManager.TrySummon.
    /// </summary>
    public void Summon()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        SummonsManager.instance.TrySummon(this);
    }

    public void Summon_Creature()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        // The island's creature cap is the child count of creaturesInIsland compared with
        // save_maxCreatures. At the cap, a chat message shows the limit and the item is kept.
        if (IslandsManager.instance.currIsleParentGenerator.creaturesInIsland.childCount >= PauseUI.instance.save_maxCreatures)
        {
            string _txt = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Maximum allowed creatures in island", "Maximum allowed creatures in island");
            InventoryManager.instance.AddChatlog(_txt + ": " + "<color=yellow>" + PauseUI.instance.save_maxCreatures.ToString() + "</color>", Color.red);

            AudioManager2.instance.PlaySound("Cancel");

            return;
        }

        InventoryManager.instance.RemoveItemFromInv(this, 1);

        GameObject _creature = Instantiate(summonGO, PlayerGarden.instance.transform.position, Quaternion.identity);
        AudioManager2.instance.PlaySound(summonSFX);

        // Parenting the new creature under creaturesInIsland is what makes it count toward the cap
        // on the next summon.
        _creature.transform.SetParent(IslandsManager.instance.currIsleParentGenerator.creaturesInIsland);
    }
    #endregion

    #region SPELLS FUNCTIONS

    //Damage prop in 6 unit radius.
    public void Scroll_Harvest(float _damage)
    {
        // The scroll is consumed before the search, so it is used up even when nothing in range
        // can be harvested.
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        InventoryManager.instance.RemoveItemFromInv(this, 1);

        AudioManager2.instance.PlaySound("Item_Scroll");

        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 6f, LayerMask.GetMask("Interact")))
        {
            TakeOutResource _tor = _newCollider.GetComponent<TakeOutResource>();

            // Drops spawn only for props whose TryTakeOut_Spells accepts the damage.
            if (_tor != null && _tor.TryTakeOut_Spells(_damage))
            {
                _tor.SpawnDrops(1);
            }
        }
    }

    //Collect all items in 20 unit radius.
    public void Scroll_Gather()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        InventoryManager.instance.RemoveItemFromInv(this, 1);

        AudioManager2.instance.PlaySound("Item_Scroll");

        // First pulls every loose pickup on the Coin layer within 20 units, then empties nearby
        // Build_Collector buildings.
        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 20f, LayerMask.GetMask("Coin")))
        {
            _newCollider.GetComponent<ItemPrefab>().DirectCollect();
        }

        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 20f, LayerMask.GetMask("Build")))
        {
            Build_Collector _bc = _newCollider.GetComponent<Build_Collector>();
            if (_bc != null)
                _bc.TakeOutItems_FromScroll();
        }
    }

    //Collect all items in 30 unit radius.
    public void Scroll_GatherV2()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        InventoryManager.instance.RemoveItemFromInv(this, 1);

        AudioManager2.instance.PlaySound("Item_Scroll");

        // Same flow as Scroll_Gather at 30 units, and it also empties Build_CollectorInv
        // buildings.
        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 30f, LayerMask.GetMask("Coin")))
        {
            _newCollider.GetComponent<ItemPrefab>().DirectCollect();
        }

        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 30f, LayerMask.GetMask("Build")))
        {
            Build_Collector _bc = _newCollider.GetComponent<Build_Collector>();
            if (_bc != null)
                _bc.TakeOutItems_FromScroll();

            Build_CollectorInv _bc2 = _newCollider.GetComponent<Build_CollectorInv>();
            if (_bc2 != null)
                _bc2.TakeOutItems_FromScroll();
        }
    }

    //Turns every enemy in 12 unit radius into bone items.
    public void Scroll_Bone(int _boneQuantity)
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        InventoryManager.instance.RemoveItemFromInv(this, 1);

        AudioManager2.instance.PlaySound("Item_Scroll");

        // Counts enemies converted in this one cast for the achievement check below.
        int _bones = 0;

        foreach (Collider _newCollider in Physics.OverlapSphere(PlayerGarden.instance.transform.position, 12f, LayerMask.GetMask("Enemy")))
        {
            EnemyHealth _enemy = _newCollider.GetComponent<EnemyHealth>();

            if (_enemy != null)
            {
                _bones++;

                ItemList.instance.SpawnItemPrefab(ItemList.instance.itemList[63], _enemy.transform.position, _boneQuantity); //item 63 bone
                Destroy(_enemy.gameObject);
            }
        }

        // Ten or more enemies turned into bones by a single scroll unlock the achievement.
        if (_bones >= 10)
        {
            SteamIntegration.instance.UnlockAchievement("Bony trophies", 68);
        }
    }

    //Randomize some props
    public void Scroll_Density()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        InventoryManager.instance.RemoveItemFromInv(this, 1);

        AudioManager2.instance.PlaySound("Item_Scroll");

        // ~ 20 x 20
        if (!CaveManager.instance.inCave)
        {
            // Runs 20 rows of up to 20 random raycasts around the player on the Solid layer.
            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    // Rays start up to 10 units to each side and up to 10 above the player, then
                    // cast 25 units down.
                    Vector3 _offset = new Vector3(Random.Range(-10f, 10f), Random.Range(0f, 10f), Random.Range(-10f, 10f));

                    Physics.Raycast(PlayerGarden.instance.transform.position + _offset, Vector3.down, out RaycastHit hit, 25f, LayerMask.GetMask("Solid")); //hit.pos

                    if (hit.collider != null)
                    {
                        Block _newBlock = hit.collider.GetComponent<Block>();

                        if (_newBlock != null)
                        {
                            // GenerateProp is only called for one-time blocks that have at least
                            // one prop to spawn, thanks to && short-circuiting.
                            if (_newBlock.oneTime && _newBlock.propToSpawn.Length >= 1 && _newBlock.GenerateProp())
                            {
                                // The break leaves only the inner loop, so each of the 20 rows can
                                // add at most one prop, up to 20 in total.
                                break; //If prop can be generated, break the cycle.
                            }
                        }
                    }
                }
            }
        }
        else //Is In Cave
        {
            // Tops the cave's props up to 60; with 45 present it generates 15, and with 60 or more
            // it generates none.
            int _spawnQty = 60 - CaveManager.instance.currCavePlayer.propsParent.childCount;

            if (_spawnQty > 0)
                CaveManager.instance.currCavePlayer.GenerateProps(_spawnQty, _spawnQty);
        }


    }

    public void Scroll_Drool()
    {
        // Refused inside caves; the scroll is consumed only if DoSpawnMeteorite_Drool reports
        // success for the current island.
        if (InventoryManager.instance.itemsInInv[itemID] <= 0 || CaveManager.instance.inCave) { AudioManager2.instance.PlaySound("Cancel"); return; }

        if (AmbienceEventsManager.instance.DoSpawnMeteorite_Drool(IslandsManager.instance.currIsleIndex))
        {
            InventoryManager.instance.RemoveItemFromInv(this, 1);

            AudioManager2.instance.PlaySound("Item_Scroll");
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    public void Scroll_Carft(int _quantity)
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0 || CaveManager.instance.inCave) { AudioManager2.instance.PlaySound("Cancel"); return; }

        int _didCraft = 0;
        
        // The item is consumed only when the current interactable has a Build_Craft; otherwise
        // "Cancel" plays and the scroll is kept.
        if (InteractManager.instance.interactable != null)
        {
            Build_Craft _build_Craft = InteractManager.instance.interactable.GetComponent<Build_Craft>();
            if (_build_Craft != null)
            {
                InventoryManager.instance.RemoveItemFromInv(this, 1);
                _build_Craft.AccelerateCraftsQuantity(_quantity);
                _didCraft = 1;
            }
        }

        if (_didCraft == 0)
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    /// <summary>
    /// Captures the creature currently targeted by InteractManager into its capture item, using up
    /// one net.
    /// </summary>
    public void CaptureNet_Basic()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        bool _didCapture = false;

        if (InteractManager.instance.interactable != null)
        {
            EnemyHealth _eh = InteractManager.instance.interactable.GetComponent<EnemyHealth>();
            if (_eh != null)
            {
                // The basic net handles capture tier 1 or lower, and only creatures that define a
                // captureItemInfo.
                if (_eh.captureTier <= 1 && _eh.captureItemInfo != null)
                {
                    _didCapture = true;
                    AudioManager2.instance.PlaySound("Item_CaptureNet_Capture");

                    InteractManager.instance.DeleteKeyTips();

                    InventoryManager.instance.RemoveItemFromInv(this, 1);
                    InventoryManager.instance.AddItemToInv(_eh.captureItemInfo, 1, true);

                    MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", _eh.transform.position, Quaternion.identity);
                    Destroy(_eh.gameObject);
                }
            }
        }

        if (!_didCapture)
            AudioManager2.instance.PlaySound("Cancel");
    }

    public void RegenerateCurrentIsland()
    {
        if (InventoryManager.instance.itemsInInv[itemID] <= 0) { AudioManager2.instance.PlaySound("Cancel"); return; }

        // Data is saved before the item is removed and before the island regeneration starts.
        SaveDataGarden.instance.SaveData(false, true);

        InventoryManager.instance.RemoveItemFromInv(this, 1);

        AudioManager2.instance.PlaySound("Item_IslandEater1");
        AudioManager2.instance.PlaySound("Item_IslandEater2");
        IslandsManager.instance.currIsleParentGenerator.StartIslandRegenerate();

        SteamIntegration.instance.UnlockAchievement("Island eater", 81);
    }

    public void MoveToBiomeRandomPos(int _biome)
    {
        // Does not check or consume inventory. If the biome has no island generators, the player
        // is simply lifted 50 units up.
        if (SaveDataGarden.instance.IPG_List[_biome].IsleParentGenerator.isleGenerators.Count >= 1)
            SaveDataGarden.instance.IPG_List[_biome].IsleParentGenerator.TeleportToThisBiome();
        else
            PlayerGarden.instance.DoTeleportMove(PlayerGarden.instance.transform.position + new Vector3(0, 50, 0));
    }
    #endregion

    public void ToggleEffectRadius_On(float _range)
    {
        PlayerGarden.instance.ToggleEffectRadius_On(_range);
    }

    public void ToggleEffectRadius_Off()
    {
        PlayerGarden.instance.ToggleEffectRadius_Off();
    }

    #region ACHIEVEMENTS

    public void ACH_CheckTotal_LivingSouls()
    {
        //60 * 5 = 300
        if (InventoryManager.instance.itemesPickedInTotal[86] >= 300)
        {
            SteamIntegration.instance.UnlockAchievement("Soul collector", 16);
        }
    }

    /// <summary>
    /// Each ACH_ method below unlocks its fixed achievement as soon as it is called, with no
    /// condition.
    /// </summary>
    public void ACH_TheCircle()
    {
        SteamIntegration.instance.UnlockAchievement("The circle", 33);
    }

    public void ACH_FirstCirclePart()
    {
        SteamIntegration.instance.UnlockAchievement("First feeling", 34);
    }

    public void ACH_DarkFragment()
    {
        SteamIntegration.instance.UnlockAchievement("Cosmic corruption", 40);
    }

    public void ACH_SacredArtifact()
    {
        SteamIntegration.instance.UnlockAchievement("Sacred artifact", 49);
    }

    public void ACH_AlternativePath()
    {
        SteamIntegration.instance.UnlockAchievement("Alternative path", 62);
    }

    public void ACH_CakeWasntLie()
    {
        SteamIntegration.instance.UnlockAchievement("The cake wasn't a lie", 63);
    }

    public void ACH_Vegetarianism()
    {
        SteamIntegration.instance.UnlockAchievement("Vegetarianism", 66);
    }
    #endregion
}

/*
 * Runs a placed machine that spends stored batteries to zap nearby objects. While it has no fuel
 * it polls a nearby supplier chest every 5 seconds. Once it can work, it alternates between a
 * Searching state and an Attacking state. Searching locks a compatible resource or chargeable
 * build in range; Attacking, after a random delay, replaces or charges that target. Fuel enters
 * and leaves through the player inventory, the splitting menu and the supplier, and is saved per
 * build.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using MyPooler;
using UnityEngine;
using UnityEngine.Events;

public class Build_ElectrifierManual : MonoBehaviour
{
    /// <summary>
    /// Lower and upper bounds, in seconds, for the random wait between target scans; _timeToSearch
    /// is the countdown drawn from this range.
    /// </summary>
    [MinMaxSlider(1f, 4f)] public Vector2 timeToSearch;
    public float _timeToSearch;
    /// <summary>
    /// Bounds, in seconds, for the random delay between locking onto a target and acting on it;
    /// _timeToCharge counts that delay down.
    /// </summary>
    [MinMaxSlider(0f, 10f)] public Vector2 timeToCharge;
    public float _timeToCharge;
    /// <summary>
    /// Scan radius for targets; Start copies it into the range display and the electrify helper so
    /// all three use the same value.
    /// </summary>
    public float radius;
    public ItemInfo fuelInfo;
    /// <summary>
    /// Stored battery count; each completed zap has a 5% chance to take one, and work stops when it
    /// reaches zero.
    /// </summary>
    public int currFuel;
    public LayerMask solidMask;
    public LayerMask interactMask;
    public LayerMask buildMask;
    public DoSimpleTween doSimpleTween;
    /// <summary>
    /// Maps a target's propName to the prefab that replaces it; the index of the matching entry is
    /// kept in currPropIndex between Searching and Attacking.
    /// </summary>
    public CompatibleProp[] compatibleProps;
    public GardenItem gardenItem;
    /// <summary>
    /// Target locked by Update_Searching; Update_Attacking acts on whichever of this and
    /// currentBuild is set.
    /// </summary>
    public TakeOutResource currentResource;
    public Build_ChargeByOthers currentBuild;
    public LineRenderer lr;
    public Transform orbTrans;
    public Interactable interactable;
    public ParticleSystem energyParticles;
    public rotateCube rotatePart;
    [System.Serializable]
    public class CompatibleProp
    {
        public string compatiblePropName;
        public GameObject propToReplaceGO;
    }
    /// <summary>
    /// Index into compatibleProps chosen during Searching, read when the replacement prefab is
    /// spawned.
    /// </summary>
    private int currPropIndex;
    /// <summary>
    /// Gates the state machine in Update; it is set whenever fuel is added and cleared when fuel
    /// reaches zero through removal or zaps.
    /// </summary>
    public bool canWork;
    public Build_RangeConfig build_RangeConfig;
    public Build_ElectrifyBuilds build_ElectrifyBuilds;

    void Start()
    {
        build_RangeConfig.radius = radius;
        build_ElectrifyBuilds.radius = radius;
    }

    public enum State
    {
        Searching,
        Attacking
    }
    public State state; 

    /// <summary>
    /// Countdown for fuel polling while idle; it starts at 0, so the first poll runs on the first
    /// idle frame after placement.
    /// </summary>
    private float timeToSearchFuel;
    public float radiusToPickFuel = 4f;
    void Update()
    {
        if(!gardenItem.objectPlaced) {return;}

        if(!canWork)
        {
            timeToSearchFuel -= Time.deltaTime;
            if(timeToSearchFuel <= 0)
            {
                // The supplier is polled only every 5 seconds rather than every frame.
                timeToSearchFuel = 5f;
                CheckForFuel();
            }

            return;
        }

        switch (state)
        {
            case State.Searching:
                Update_Searching();
                break;
            case State.Attacking:
                Update_Attacking();
                break;
        }
    }
    /// <summary>
    /// Takes batteries from the first Build_Supplier found whose own pick radius reaches this
    /// machine, then stops scanning. Only a chest holding at least 2 batteries is used, and one is
    /// left behind: with 5 in the chest, 4 are removed; with 20, the count is capped to 11 and 10
    /// are removed.
    /// </summary>
    void CheckForFuel()
    {
        // Check for batteries inside a supplier within a 15 m radius. If there's one, do the following:
        // Try to get them, remove them from the chest and enable canWork if there were any
        Collider[] collidersSphere = Physics.OverlapSphere(transform.position, 15f, LayerMask.GetMask("Build"));
        for (int i = 0; i < collidersSphere.Length; i++)
        {
            Build_Supplier build_Supplier = collidersSphere[i].GetComponent<Build_Supplier>();
            if(build_Supplier != null)
            {
                // Dist between supplier and ores
                if(Vector3.Distance(transform.position, build_Supplier.transform.position) < build_Supplier.radiusToPicItems)
                {
                    // Get battery quantity form chest inventory
                    int batteryQuant = build_Supplier.chest.TryGetQuantityFromItem(4);
                    // Auto pick up to 10 battery
                    if(batteryQuant > 1)
                    {
                        if(batteryQuant > 11) {batteryQuant = 11;}
                        // Fuel grows by the count the chest reports as removed, not by the
                        // requested count.
                        int batteryQuantTaken = build_Supplier.chest.RemoveItemFromChest(4, batteryQuant-1);
                        currFuel += batteryQuantTaken;
                        build_Supplier.ItemSupplied();
                        canWork = true;
                        rotatePart.enabled = true;
                        if(!energyParticles.isPlaying) {energyParticles.Play();}
                        UpdateKeyTips();
                        InteractManager.instance.UpdateKeyTips();
                        // Tween
                        doSimpleTween.Tween();
                        // SFX
                        AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Moves up to 10 of the player's fuelInfo items into the machine per call and starts it. For
    /// example, holding 23 adds 10 and leaves 13; holding 0 returns early.
    /// </summary>
    public void TryAddFuel()
    {
        if(!gardenItem.objectPlaced) {return;}

        int playerFuelQuantity = InventoryManager.instance.itemsInInv[fuelInfo.itemID];
        if(playerFuelQuantity == 0) {return;}
        if(playerFuelQuantity > 10) {playerFuelQuantity = 10;}
        currFuel += playerFuelQuantity;
        InventoryManager.instance.RemoveItemFromInv(fuelInfo, playerFuelQuantity, true);
        canWork = true;
        rotatePart.enabled = true;
        if(!energyParticles.isPlaying) {energyParticles.Play();}
        // SFX
        AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
        // Tween
        doSimpleTween.Tween();
        UpdateKeyTips();
    }
    /// <summary>
    /// Returns up to 10 stored batteries to the player per call. With 25 stored, 10 go back and 15
    /// stay; with 7 stored, all 7 go back, and the zero fuel stops work, rotation and particles.
    /// </summary>
    public void TryRemoveFuel()
    {
        if(!gardenItem.objectPlaced) {return;}

        if(currFuel == 0) {return;}
        int playerFuelQuantity = currFuel;
        if(playerFuelQuantity > 10) {playerFuelQuantity = 10;}
        InventoryManager.instance.AddItemToInv(fuelInfo, playerFuelQuantity, true);
        currFuel -= playerFuelQuantity;
        if(currFuel == 0) 
        {
            canWork = false; 
            rotatePart.enabled = false;
            if(energyParticles.isPlaying) {energyParticles.Stop();}
        }
        // SFX
        AudioManager2.instance.PlaySound("Build_Hit");
        // Tween
        doSimpleTween.Tween();
        UpdateKeyTips();
    }
    /// <summary>
    /// Single interaction that loads or unloads fuel depending on the selected hotbar item. A
    /// battery (item id 4) loads, any other item unloads, and an empty slot only plays the cancel
    /// feedback.
    /// </summary>
    public void TryEnterFuel()
    {
        if(!gardenItem.objectPlaced) {return;}

        // We need to check for 3 different scenarios before adding any fuel:
        // 1) The mouse is not holding any item, this is a return.
        // 2) The mouse is holding an item but it's NOT a consumable. Return.
        // 3) The mouse is holding a consumable. We add data from this consumable the given data to the shooting weapon data. The consumable from the mouse gets destroyed / decreases its data
        if(InventoryManager.instance.selectedHotbarSlot == null) 
        {
            AudioManager2.instance.PlaySound("Cancel");
            // Tween
            doSimpleTween.Tween();
            return;
        }

        ItemInfo itemSelected = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if(itemSelected != null)
        {
            // Check if selected item is battery and add the quantity in case it is
            if(itemSelected.itemID == 4)
            {
                ItemInfo batteryItemInfo = ItemList.instance.itemList[4];

                // Check for quick stacking or for removing the only item in the inv 
                if(CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[itemSelected.itemID] == 1)
                {
                    // Both branches raise currFuel by the full inventory count of batteries; the
                    // first simply assigns because currFuel is 0.
                    if(currFuel == 0) 
                    {
                        currFuel = InventoryManager.instance.itemsInInv[itemSelected.itemID];
                        InventoryManager.instance.RemoveItemFromInv(batteryItemInfo, currFuel, true);
                    }
                    else
                    {
                        int batteryQuantity = InventoryManager.instance.itemsInInv[itemSelected.itemID];
                        currFuel += batteryQuantity;
                        InventoryManager.instance.RemoveItemFromInv(batteryItemInfo, batteryQuantity, true);
                    }
                    // SFX
                    AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
                    // Tween
                    doSimpleTween.Tween();
                    UpdateKeyTips();
                    canWork = true;
                    rotatePart.enabled = true;
                    if(!energyParticles.isPlaying) {energyParticles.Play();}
                    InteractManager.instance.UpdateKeyTips();
                }
                // Otherwise, open Ui to ask for this item amount we wanna take out
                else
                {
                    // The amount is chosen in the splitting menu, and AddQuantityFromSplit_Fuel
                    // applies it when the menu is accepted.
                    UI_SplittingMenu.instance.ToggleMenu(true, true);
                    UI_SplittingMenu.instance.SetupSlider(batteryItemInfo.itemIcon, InventoryManager.instance.itemsInInv[batteryItemInfo.itemID]);
                    UI_SplittingMenu.instance.onAcceptEvent.AddListener(AddQuantityFromSplit_Fuel);
                    // SFX
                    AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                    UI_Tooltip_Item.instance.ToggleState(false);
                }
            }
            // Return if not, but play a sound
            else
            {
                // A non-battery selection unloads fuel instead, provided at least one battery is
                // stored.
                if(currFuel >= 1)
                {
                    ItemInfo batteryItemInfo = ItemList.instance.itemList[4];
                    // Check for quick stacking or for removing the only item in the inv 
                    if(CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || currFuel == 1)
                    {
                        InventoryManager.instance.AddItemToInv(batteryItemInfo, currFuel, true);
                        InventoryManager.instance.EquipItemFromScript(batteryItemInfo);
                        currFuel = 0;
                        // SFX
                        AudioManager2.instance.PlaySound("Build_Hit");
                        // Tween
                        doSimpleTween.Tween();
                        UpdateKeyTips();
                    }
                    // Otherwise, open Ui to ask for this item amount we wanna take out
                    else
                    {
                        // Otherwise the splitting menu picks the amount with currFuel as the
                        // total, and RemoveQuantityFromSplit_Fuel applies it.
                        UI_SplittingMenu.instance.ToggleMenu(true, true);
                        UI_SplittingMenu.instance.SetupSlider(batteryItemInfo.itemIcon, currFuel);
                        UI_SplittingMenu.instance.onAcceptEvent.AddListener(RemoveQuantityFromSplit_Fuel);
                        // SFX
                        AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                        UI_Tooltip_Item.instance.ToggleState(false);
                    }
                }
                else
                {
                    AudioManager2.instance.PlaySound("Cancel");
                    // Tween
                    doSimpleTween.Tween();
                }
            }
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            // Tween
            doSimpleTween.Tween();
        }
    }
    // Called by event in UI Splitting Menu
    void AddQuantityFromSplit_Fuel()
    {
        // Reads the chosen amount from the splitting menu and moves that many batteries from the
        // inventory into fuel. It then starts the machine the same way the quick-stack path does.
        ItemInfo batteryItemInfo = ItemList.instance.itemList[4];
        // No prevs added
        if(currFuel == 0) 
        {
            currFuel = UI_SplittingMenu.instance.GetStackQuantity();
            InventoryManager.instance.RemoveItemFromInv(batteryItemInfo, currFuel, true);
        }
        else
        {
            int batteryQuantity = UI_SplittingMenu.instance.GetStackQuantity();
            currFuel += batteryQuantity;
            InventoryManager.instance.RemoveItemFromInv(batteryItemInfo, batteryQuantity, true);
        }
        // SFX
        AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
        doSimpleTween.Tween();
        UpdateKeyTips();
        canWork = true;
        rotatePart.enabled = true;
        if(!energyParticles.isPlaying) {energyParticles.Play();}
        InteractManager.instance.UpdateKeyTips();
    }
    // Called by event in UI Splitting Menu
    void RemoveQuantityFromSplit_Fuel()
    {
        // Gives the chosen amount back to the player and equips the battery, then subtracts the
        // same amount from fuel.
        ItemInfo batteryItemInfo = ItemList.instance.itemList[4];
        InventoryManager.instance.AddItemToInv(batteryItemInfo, UI_SplittingMenu.instance.GetStackQuantity(), true);
        InventoryManager.instance.EquipItemFromScript(batteryItemInfo);

        currFuel -= UI_SplittingMenu.instance.GetStackQuantity();
        // SFX
        AudioManager2.instance.PlaySound("Build_Hit");
        // Tween
        doSimpleTween.Tween();
        // If the menu reports more than is stored, say 8 with 5 stored, fuel would otherwise read
        // -3.
        if(currFuel < 0) {currFuel = 0;}
        UpdateKeyTips();
    }

    /// <summary>
    /// Every few seconds scans for a target, preferring resources over builds. It locks the first
    /// TakeOutResource whose propName matches a compatibleProps entry, or else a chargeable
    /// Build_ChargeByOthers other than itself. It then draws the laser to the target and switches
    /// to Attacking; if nothing qualifies it stays in Searching.
    /// </summary>
    void Update_Searching()
    {
        _timeToSearch -= Time.deltaTime;
        if(_timeToSearch <= 0)
        {
            // The next scan time is drawn before scanning, so a scan that finds nothing waits a
            // full random interval before retrying.
            _timeToSearch = Random.Range(timeToSearch.x, timeToSearch.y);
            // Find foe in reach that is compatible with this item
            Collider[] collidersSphere = Physics.OverlapSphere(transform.position, radius, interactMask);
            for (int i = 0; i < collidersSphere.Length; i++)
            {
                TakeOutResource takeOutResource = collidersSphere[i].GetComponent<TakeOutResource>();
                if(takeOutResource != null)
                {
                    for (int j = 0; j < compatibleProps.Length; j++)
                    {
                        if(compatibleProps[j].compatiblePropName == takeOutResource.propName)
                        {
                            _timeToCharge = Random.Range(timeToCharge.x, timeToCharge.y);
                            currPropIndex = j;
                            currentResource = takeOutResource;
                            // Draw laser
                            lr.gameObject.SetActive(true);
                            lr.SetPosition(0, orbTrans.position);
                            // The laser ends at a point 0.3 above the target's origin.
                            lr.SetPosition(1, currentResource.transform.position + new Vector3(0, 0.3f, 0));
                            state = State.Attacking;
                            return;
                        }
                    }
                }
            }
            // We search for other Build_ChargeByOthers if we didn't find another resource
            Collider[] collidersSphereBuilds = Physics.OverlapSphere(transform.position, radius, buildMask);
            for (int i = 0; i < collidersSphereBuilds.Length; i++)
            {
                // Each pass samples a random collider rather than index i, so a scan makes as many
                // random picks as there are colliders and may try one build twice while skipping
                // another.
                Build_ChargeByOthers build_ChargeByOthers = collidersSphereBuilds[Random.Range(0, collidersSphereBuilds.Length)].GetComponent<Build_ChargeByOthers>();
                if(build_ChargeByOthers != null && build_ChargeByOthers.canCharge && build_ChargeByOthers.gameObject != gameObject)
                {
                    _timeToCharge = Random.Range(timeToCharge.x, timeToCharge.y);
                    currentBuild = build_ChargeByOthers;
                    // Draw laser
                    lr.gameObject.SetActive(true);
                    lr.SetPosition(0, orbTrans.position);
                    lr.SetPosition(1, currentBuild.transform.position + new Vector3(0, 0.3f, 0));
                    state = State.Attacking;
                    return;
                }
            }
        }
    }
    
    /// <summary>
    /// Waits out the charge delay, acts on the locked target, then hides the laser and returns to
    /// Searching. A resource is replaced by its mapped prefab at the same position, rotation and
    /// parent, then destroyed. A build gets its onFullChargeEvent invoked and is released.
    /// </summary>
    void Update_Attacking()
    {
        _timeToCharge -= Time.deltaTime;
        if(_timeToCharge <= 0)
        {
            if(currentResource != null)
            {
                doSimpleTween.Tween();
                /*
                    Enchance this breakable with new go!
                */
                GameObject newPropGO = Instantiate(compatibleProps[currPropIndex].propToReplaceGO, currentResource.transform.position, currentResource.transform.rotation);
                newPropGO.transform.SetParent(currentResource.transform.parent);
                if(currentResource.shiny)
                {
                    // A shiny resource stays shiny after replacement, using the particles from the
                    // first isle generator.
                    newPropGO.GetComponent<TakeOutResource>().ConvertToShiny(null, gardenItem.IPG.isleGenerators[0].shinyParticlesGO);
                }

                AudioManager2.instance.PlaySound_Local("Build_Electrifier_ChargeProp", currentResource.transform.position, 1, 10);
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", currentResource.transform.position, Quaternion.identity);
                Destroy(currentResource.gameObject);
                // 5% chance to remove 1 fuel from this thingy
                if(Random.value < 0.05f)
                {
                    currFuel--;
                }
                if(currFuel <= 0)
                {
                    canWork = false;
                    rotatePart.enabled = false;
                    if(energyParticles.isPlaying) {energyParticles.Stop();}
                }
            }
            if(currentBuild != null)
            {
                // Charge build
                doSimpleTween.Tween();
                currentBuild.onFullChargeEvent.Invoke();
                AudioManager2.instance.PlaySound_Local("Build_Electrifier_ChargeProp", currentBuild.transform.position, 1, 10);
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", currentBuild.transform.position, Quaternion.identity);
                // 5% chance to remove 1 fuel from this thingy
                if(Random.value < 0.05f)
                {
                    currFuel--;
                }
                if(currFuel <= 0)
                {
                    canWork = false;
                    rotatePart.enabled = false;
                    if(energyParticles.isPlaying) {energyParticles.Stop();}
                }
                currentBuild = null;
            }
            lr.gameObject.SetActive(false);
            state = State.Searching;
        }
    }

    // Update UI tips when we interact with the GO. We NEED to call This every time we equip the object
    public void UpdateKeyTips()
    {
        // Acts only when this machine is the current interactable. It opens the electrifier panel
        // and sets both hints to localized Add and Remove with the fuel name, falling back to the
        // given words when no translation exists.
        if(InteractManager.instance.interactable == interactable) 
        {
            UI_ExtraBuildsPanelsManager.instance.ToggleOn_Electrifier(gardenItem, this);
            string add = LocalizationManager.GetTranslation_TermIfNull("Actions/Add", "Add");
            string itemName = LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelInfo.itemName, fuelInfo.itemName);
            interactable.interactHint = add + " " + itemName;
            string remove = LocalizationManager.GetTranslation_TermIfNull("Actions/Remove", "Remove");
            itemName = LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelInfo.itemName, fuelInfo.itemName);
            interactable.interactHint2 = remove + " " + itemName;
        }
    }
    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
    }

    /// <summary>
    /// Sends all stored fuel as batteries to the player's inventory; with nothing stored, nothing
    /// is given.
    /// </summary>
    public void DropItemsFromBreak()
    {
        if(currFuel >= 1)
        {
            ItemInfo batteryItemInfo = ItemList.instance.itemList[4];
            InventoryManager.instance.AddItemToInv(batteryItemInfo, currFuel, true);
        }
    }


    #region SAVE / LOAD
    public void SaveData()
    {
        // The key combines IG_NAME and IG_BUILD_ID, so each placed electrifier keeps its own fuel
        // value.
        gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Electrifier_Fuel", currFuel);
    }
    public void LoadData()
    {
        currFuel = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Electrifier_Fuel", 0);
        // Loaded fuel of at least 1 re-enables work and rotation; a missing key loads 0 and leaves
        // them unchanged.
        if(currFuel >= 1) {canWork = true; rotatePart.enabled = true;}
    }
    #endregion
}

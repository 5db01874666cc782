/*
 * Drills stone into internal storage on a random timer while placed, powered and not full,
 * spending one energy per drill cycle. Each cycle adds 10 to 19 stone, capped at maxCapacity.
 * Reaching the cap stops the drill and the rotating part and starts a punch wobble until the stone
 * is taken. Stone leaves through TakeOutItems (which charges instead when empty), through the
 * clicker path or through ReturnItemsToPlayer, each also dropping sand when upgrade 36 is owned.
 * Energy and stored stone persist per build ID.
 */
using UnityEngine;

public class Build_SoilMiner : MonoBehaviour
{
    [MinMaxSlider(1, 30)]
    public Vector2 timeToDrill;
    /// <summary>
    /// Countdown to the next drill cycle, seeded in Start so the first cycle comes after a random
    /// delay.
    /// </summary>
    public float _timeToDrill;
    /// <summary>
    /// Stored stone. clickerReceiver.canClick is set once it becomes positive and cleared when it
    /// is emptied.
    /// </summary>
    public int currCapacity;
    public int maxCapacity = 25;
    public int energy;
    public int maxEnergy = 25;

    public bool canWork = true;

    public LayerMask solidLayer;

    public ItemInfo stoneInfo;
    public ItemInfo sandInfo;

    public Transform wobbleTrans;

    public Interactable interactable;

    public DoSimpleTween doSimpleTween;

    public rotateCube rotatePart; 

    public Build_ChargeByOthers build_ChargeByOthers;

    public GardenItem gardenItem;
    public Build_ClickerReceiver clickerReceiver;

    private void Start()
    {
        _timeToDrill = Random.Range(timeToDrill.x, timeToDrill.y);
    }

    /// <summary>
    /// Player interaction with two modes. With stone stored, it drops the stone and any upgrade
    /// sand at the miner and empties the store. When empty, it instead adds 10 energy up to
    /// maxEnergy, or plays the cancel sound if already full.
    /// </summary>
    public void TakeOutItems()
    {
        if (currCapacity >= 1)
        {
            AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1, 5);

            ItemList.instance.SpawnItemPrefab(stoneInfo, transform.position, currCapacity);
            // DropSand reads currCapacity, so it must run before the store is cleared below.
            DropSand();

            rotatePart.enabled = true;
            doSimpleTween.Tween();
            currCapacity = 0;

            // A full miner stopped itself, so emptying it restarts work only if energy remains.
            if (energy >= 1)
            {
                canWork = true;
                rotatePart.enabled = true;
            }

            clickerReceiver.canClick = false;
            ResetWorkingAnim();
        }
        else
        {
            if (energy < maxEnergy)
            {
                energy += 10;
                if (energy >= maxEnergy)
                {
                    energy = maxEnergy;
                    build_ChargeByOthers.canCharge = false;
                }
                canWork = true;

                UpdateKeyTips();
                InteractManager.instance.UpdateKeyTips();

                doSimpleTween.Tween();
                AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
            }
            else
            {
                AudioManager2.instance.PlaySound("Cancel");
                doSimpleTween.Tween();
            }
        }
    }

    public void TakeOutItemsFromClicker()
    {
        // Unlike TakeOutItems, this drops items without checking the stored amount; it sets
        // canWork only when energy remains.
        AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1, 5);

        ItemList.instance.SpawnItemPrefab(stoneInfo, transform.position, currCapacity);
        DropSand();

        rotatePart.enabled = true;
        doSimpleTween.Tween();
        currCapacity = 0;
        
        if (energy >= 1)
        {
            canWork = true;
        }
        // Emptying clears the clickable flag and stops the full-store wobble.
        clickerReceiver.canClick = false;
        ResetWorkingAnim();
    }

    private void DropSand()
    {
        if (UpgradesData.instance.GetUpgrade_Bool(36))
        {
            // Sand = capacity / 50 × the upgrade's integer value × 25, truncated. 25 stone at
            // value 2 gives 0.5 × 2 × 25 = 25 sand; 10 stone at value 1 gives 5.
            float extraSand = (currCapacity / 50f) * UpgradesData.instance.GetUpgrade_Int(36);
            extraSand *= 25;
            // Nothing spawns below one whole unit; for example, 1 stone at value 1 gives 0.5.
            if (((int)extraSand) >= 1)
            {
                ItemList.instance.SpawnItemPrefab(sandInfo, transform.position, (int)extraSand);
            }
        }
    }

    private void Update()
    {
        if (canWork == false)
        {
            return;
        }

        if (gardenItem.objectPlaced == false)
        {
            return;
        }

        _timeToDrill -= Time.deltaTime;
        if (_timeToDrill <= 0)
        {
            _timeToDrill = Random.Range(timeToDrill.x, timeToDrill.y);

            // Unity's integer Random.Range excludes its maximum, so each cycle adds 10 to 19. From
            // 0 with the default cap of 25, the second or third cycle fills the store; for
            // example, 15 then 12 gives 27, clamped to 25.
            currCapacity += Random.Range(10, 20);
            doSimpleTween.Tween();
            // Any stored stone makes the miner clickable for collection.
            clickerReceiver.canClick = true;

            if (currCapacity >= maxCapacity)
            {
                currCapacity = maxCapacity;
                rotatePart.enabled = false;
                AudioManager2.instance.PlaySound_Local("Build_CapacityFull", transform.position, 1, 25);
                canWork = false;
                DoWorkingAnim();
            }

            // Energy is spent on every cycle, including the one that fills the store.
            UseEnergy();
        }
    }

    private void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }

    private void DoWorkingAnim()
    {
        if (LeanTween.isTweening(wobbleTrans.gameObject))
        {
            return;
        }

        // Loops a punch wobble of about 0.85 to 1.15 s until ResetWorkingAnim cancels it when the
        // stone is taken.
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 1 * Random.Range(0.85f, 1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
    }

    private void UseEnergy()
    {
        energy--;
        // Any spend leaves energy below the maximum, so chargers are allowed again.
        build_ChargeByOthers.canCharge = true;

        if (energy <= 0)
        {
            rotatePart.enabled = false;
            canWork = false;
        }
    }

    /// <summary>
    /// Stone goes straight to the inventory, while sand is still spawned at the miner's position;
    /// currCapacity is not changed here.
    /// </summary>
    public void ReturnItemsToPlayer()
    {
        InventoryManager.instance.AddItemToInv(stoneInfo, currCapacity, true);
        DropSand();
    }

    public void SaveData()
    {
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_Energy", energy);

        // An empty store deletes its key, so LoadData's KeyExists check leaves currCapacity at its
        // default.
        if (currCapacity >= 1)
        {
            gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity", currCapacity);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity");
        }
    }

    public void LoadData()
    {
        energy = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_Energy", maxEnergy);

        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity"))
        {
            currCapacity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity", 0);

            // Restores the running state: a full store stays stopped with its wobble, while a
            // partial one keeps drilling.
            if (currCapacity >= 1)
            {
                clickerReceiver.canClick = true;

                if (currCapacity >= maxCapacity)
                {
                    rotatePart.enabled = false;
                    canWork = false;
                    DoWorkingAnim();
                }
                else
                {
                    rotatePart.enabled = true;
                    canWork = true;
                }
            }
        }

        // Checked after capacity, so zero energy overrides the canWork = true set above for a
        // partial store; a negative saved energy is clamped to 0.
        if (energy < maxEnergy)
        {
            build_ChargeByOthers.canCharge = true;

            if (energy <= 0)
            {
                energy = 0;
                canWork = false;
            }
        }
    }

    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_SoilMiner(gardenItem, this);

        // Collect takes priority over Charge, matching TakeOutItems, which only charges when the
        // store is empty.
        if (currCapacity >= 1)
        {
            string handlerActionTooltip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
            interactable.interactHint = handlerActionTooltip;
        }
        else if (energy < maxEnergy)
        {
            string handlerActionTooltip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Charge", "Charge");
            interactable.interactHint = handlerActionTooltip;
        }
        else
        {
            interactable.interactHint = "";
        }
    }

    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Capacity();
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Energy();
    }

    public void ChargeByOthers()
    {
        if (energy < maxEnergy)
        {
            // Adds 20% of max, rounded: 5 with the default 25. The rotating part is also
            // restarted.
            energy += Mathf.RoundToInt(maxEnergy * 0.2f);
            if (energy >= maxEnergy)
            {
                energy = maxEnergy;
                build_ChargeByOthers.canCharge = false;
            }
            canWork = true;
            rotatePart.enabled = true;
        }
    }

    public void ChargeFullByOthers()
    {
        // Fills completely whatever the current energy, closes charging by others and restarts
        // drilling.
        energy = maxEnergy;
        build_ChargeByOthers.canCharge = false;
        canWork = true;
        rotatePart.enabled = true;
        doSimpleTween.Tween();
    }
}

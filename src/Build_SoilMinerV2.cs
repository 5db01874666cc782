/*
 * Runs a placed mining build that fills itself with loot over time, spending energy on every drill
 * cycle. Update counts down a randomized timer, adds loot units and calls UseEnergy, and it stops
 * once capacity is full or energy hits zero. TakeOutItems serves two purposes: it collects when
 * anything is stored and charges when the miner is empty. TakeOutItemsFromClicker is a
 * collect-only path. ChargeByOthers and ChargeFullByOthers restart the miner from outside.
 * canWork, rotatePart, clickerReceiver.canClick and build_ChargeByOthers.canCharge are shared
 * flags that every path updates. SaveData and LoadData keep energy and stored capacity per build
 * instance.
 */
using UnityEngine;

public class Build_SoilMinerV2 : MonoBehaviour
{
    [MinMaxSlider(1, 30)]
    public Vector2 timeToDrill;
    /// <summary>
    /// Countdown in seconds to the next drill cycle, re-rolled from the timeToDrill range each
    /// cycle; for example, a range of (5, 10) gives any float from 5 to 10.
    /// </summary>
    public float _timeToDrill;
    public int maxCapacity = 25;
    /// <summary>
    /// Stored loot units, kept between 0 and maxCapacity; collecting turns each unit into one
    /// spawned item.
    /// </summary>
    public int currCapacity;
    public int maxEnergy = 25;
    /// <summary>
    /// Drops by one per drill cycle; at zero the miner stops and is marked as chargeable by other
    /// builds.
    /// </summary>
    public int energy;

    public LayerMask solidLayer;
    public ItemInfo[] lootItemsInfo;

    /// <summary>
    /// Gates Update; it is cleared when the miner is full or out of energy and set again by
    /// collecting or charging.
    /// </summary>
    public bool canWork = true;
    public Transform wobbleTrans;

    public Interactable interactable;
    public DoSimpleTween doSimpleTween;
    public rotateCube rotatePart;

    public Build_ChargeByOthers build_ChargeByOthers;
    public GardenItem gardenItem;
    public Build_ClickerReceiver clickerReceiver;

    // Start is called before the first frame update
    void Start()
    {
        _timeToDrill = Random.Range(timeToDrill.x, timeToDrill.y);
    }

    /// <summary>
    /// Collects when at least one unit is stored; otherwise it tries to charge, and plays a cancel
    /// sound if energy is already full.
    /// </summary>
    public void TakeOutItems()
    {

        if (currCapacity >= 1)
        {
            AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1f, 5f);
            // Each unit spawns a separate single item with an independently chosen random loot
            // entry, so 25 stored units give 25 items.
            for (int a = 0; a < currCapacity; a++)
            {
                ItemList.instance.SpawnItemPrefab(lootItemsInfo[Random.Range(0, lootItemsInfo.Length)], transform.position, 1);
            }
            rotatePart.enabled = true;
            doSimpleTween.Tween();
            currCapacity = 0;
            // Work resumes only if energy remains; at zero energy the miner stays stopped until it
            // is charged.
            if (energy >= 1)
            {
                canWork = true;
                rotatePart.enabled = true;
            }

            // The clicker is re-enabled by the next drill cycle in Update, so it cannot collect an
            // empty miner.
            clickerReceiver.canClick = false;
            ResetWorkingAnim();
        }
        else
        {
            // Charging adds 10 and clamps; for example, 20 becomes 30, which is clamped to 25.
            if (energy < maxEnergy)
            {
                energy += 10;
                if(energy >= maxEnergy)
                {
                    energy = maxEnergy;
                }
                // Charging by other builds is turned off again here; UseEnergy or LoadData turn it
                // back on when energy reaches zero.
                build_ChargeByOthers.canCharge = false;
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

    /// <summary>
    /// Clicker collection only restarts work when energy remains, like TakeOutItems.
    /// </summary>
    public void TakeOutItemsFromClicker()
    {

            // There is no capacity check here; with nothing stored it still plays the sound and
            // tween, spawns nothing and stops the wobble.
            AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1f, 5f);
            for (int a = 0; a < currCapacity; a++)
            {
                ItemList.instance.SpawnItemPrefab(lootItemsInfo[Random.Range(0, lootItemsInfo.Length)], transform.position, 1);
            }
            rotatePart.enabled = true;
            doSimpleTween.Tween();
            currCapacity = 0;
            if (energy >= 1)
            {
                canWork = true;
            }

            clickerReceiver.canClick = false;
            ResetWorkingAnim();

    }

    // Update is called once per frame
    void Update()
    {
        // The timer does not advance while stopped or unplaced, so the remaining time carries over
        // when work resumes.
        if (!canWork)
        {
            return;
        }

        if (!gardenItem.objectPlaced)
        {
            return;
        }
        _timeToDrill -= Time.deltaTime;
        if (_timeToDrill <= 0)
        {
            _timeToDrill = Random.Range(timeToDrill.x, timeToDrill.y);
            // The integer overload excludes the upper bound, so each cycle adds 2 or 3 units.
            currCapacity += Random.Range(2, 4);
            doSimpleTween.Tween();
            clickerReceiver.canClick = true;
            // The result is clamped to capacity; for example, 24 + 3 = 27 becomes 25, which stops
            // drilling and starts the full wobble.
            if (currCapacity >= maxCapacity)
            {
                currCapacity = maxCapacity;
                rotatePart.enabled = false;

                AudioManager2.instance.PlaySound_Local("Build_CapacityFull", transform.position, 1f, 25f);
                canWork = false;
                DoWorkingAnim();
            }
            // Energy is spent on the cycle that fills the miner too; starting at 25, the miner
            // runs 25 cycles before it needs charging.
            UseEnergy();
        }
    }

    void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }

    void DoWorkingAnim()
    {
        // Skipping when a tween is already running keeps repeated calls from restarting or
        // stacking the wobble.
        if (LeanTween.isTweening(wobbleTrans.gameObject))
        {
            return;
        }
        // Punch-eased squash to (0.9, 1.1, 0.9), looping with a period of roughly 0.85 to 1.15
        // seconds.
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 1 * Random.Range(0.85f, 1.15f)).
            setLoopClamp().setEase(LeanTweenType.punch);
    }

    void UseEnergy()
    {
        energy--;
        // Energy is clamped at zero, and the miner stops and becomes chargeable by other builds.
        if (energy <= 0)
        {
            energy = 0;
            build_ChargeByOthers.canCharge = true;
            rotatePart.enabled = false;
            canWork = false;
        }
    }

    /// <summary>
    /// Spawns the stored loot the same way TakeOutItems does, but leaves currCapacity unchanged.
    /// </summary>
    public void ReturnItemsToPlayer()
    {
        for (int i = 0; i < currCapacity; i++)
        {
            ItemList.instance.SpawnItemPrefab(lootItemsInfo[Random.Range(0, lootItemsInfo.Length)], transform.position, 1);
        }
    }

    public void SaveData()
    {
        // Keys are prefixed with IG_NAME and IG_BUILD_ID so each placed build has its own entries
        // in the shared file.
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_Energy", energy);

        // Capacity is written only when positive; otherwise its key is deleted, and LoadData then
        // skips restoring it.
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
        // When no energy key exists, the load defaults to maxEnergy, so a build without saved data
        // starts fully charged.
        energy = gardenItem.es3File.Load(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_Energy", maxEnergy);

        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity"))
        {
            currCapacity = gardenItem.es3File.Load(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity", 0);
            if (currCapacity >= 1)
            {
                clickerReceiver.canClick = true;
                // Rebuilds the running state Update would have left: full means stopped with the
                // wobble, partial means working.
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
        // This check runs after the capacity restore, so zero energy overrides the canWork = true
        // set above.
        if (energy <= 0)
        {
            energy = 0;
            build_ChargeByOthers.canCharge = true;
            canWork = false;
        }
    }

    /// <summary>
    /// The hint follows the same branches as TakeOutItems: Collect when units are stored, Charge
    /// when energy is below max, otherwise no hint.
    /// </summary>
    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_SoilMinerV2(gardenItem, this);
        if (currCapacity >= 1)
        {
            string tip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
            interactable.interactHint = tip;

        }
        else
        {
            if (energy < maxEnergy)
            {
                string tip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Charge", "Charge");
                interactable.interactHint = tip;
            }
            else
            {
                interactable.interactHint = "";
            }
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
            // Adds 20% of max rounded; with maxEnergy 25 that is 5, so 22 becomes 27, which is
            // clamped to 25.
            energy += Mathf.RoundToInt(maxEnergy * 0.2f);
            if (energy >= maxEnergy)
            {
                energy = maxEnergy;
            }
            build_ChargeByOthers.canCharge = false;
            canWork = true;
            rotatePart.enabled = true;
        }
    }
    /// <summary>
    /// Fills energy and restarts work regardless of the current energy level.
    /// </summary>
    public void ChargeFullByOthers()
    {
            energy = maxEnergy;
            build_ChargeByOthers.canCharge = false;
            canWork = true;
            rotatePart.enabled = true;
            doSimpleTween.Tween();
    }
}

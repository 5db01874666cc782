/*
 * Runs a water pump on energy as well as time. Each pump tick adds a random quantity and spends
 * one unit of energy, and work stops when storage reaches maxCapacity or energy runs out.
 * TryDoAction, the player's interaction, collects stored water when there is any and otherwise
 * adds 10 energy. ChargeByOthers and ChargeFullByOthers let other buildings refill energy.
 * build_ChargeByOthers.canCharge is set true whenever energy is spent and false when energy is
 * filled to the max. SaveData and LoadData persist energy and stored water, and missing energy
 * loads as full.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class Build_WaterPump_Manual : MonoBehaviour
{
    [MinMaxSlider(1f, 50f)]
    public Vector2 minMaxQuantity = new Vector2(1f, 1f);
    [MinMaxSlider(1f, 300f)]
    public Vector2 timeToPump;
    public float _timeToPump;
    public int maxCapacity = 25;
    public int currCapacity;
    /// <summary>
    /// Each pump tick costs one unit of energy.
    /// </summary>
    public int maxEnergy = 25;
    public int energy;
    public ItemInfo waterInfo;
    public Transform wobbleTrans;
    public Interactable interactable;
    public DoSimpleTween doSimpleTween;
    public rotateCube rotatePart;
    public GardenItem gardenItem;
    public Build_ClickerReceiver clickerReceiver;
    public bool canWork;
    public Build_ChargeByOthers build_ChargeByOthers;
    void Start()
    {
        _timeToPump = Random.Range(timeToPump.x, timeToPump.y);
    }
    public void TryDoAction()
    {
        // Collecting takes priority over charging; the player can only charge while storage is
        // empty.
        if (currCapacity >= 1)
        {
            AudioManager2.instance.PlaySound_Local("Build_WaterPump_TakeItems", transform.position, 1, 5);

            ItemList.instance.SpawnItemPrefab(waterInfo, transform.position, currCapacity);
            rotatePart.enabled = true;
            doSimpleTween.Tween();
            currCapacity = 0;
            clickerReceiver.canClick = false;
            // Work resumes only if energy remains; with none left the store empties but the pump
            // stays idle.
            if (energy >= 1)
            {
                canWork = true;
                rotatePart.enabled = true;
            }
            
            ResetWorkingAnim();
        }
        else
        {
            if (energy < maxEnergy)
            {
                // Adds 10 clamped to maxEnergy, e.g. 20 of 25 becomes 25 and turns external
                // charging off.
                energy += 10;
                if (energy >= maxEnergy)
                {
                    energy = maxEnergy;
                    build_ChargeByOthers.canCharge = false;
                }
                canWork = true;
                rotatePart.enabled = true;

                // Both this building's hint and the interact manager are refreshed so the prompt
                // drops Charge once energy is full.
                UpdateKeyTips();
                InteractManager.instance.UpdateKeyTips();
                doSimpleTween.Tween();
                AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
            }
        }

    }
    public void TakeOutItemsFromClicker()
    {
        AudioManager2.instance.PlaySound_Local("Build_WaterPump_TakeItems", transform.position, 1, 5);

        ItemList.instance.SpawnItemPrefab(waterInfo, transform.position, currCapacity);
        // Rotation and work resume only when energy is left.
        rotatePart.enabled = energy >= 1;
        doSimpleTween.Tween();
        currCapacity = 0;
        canWork = energy >= 1;
        clickerReceiver.canClick = false;
    }
    void Update()
    {
        if (!canWork) return;
        if (!gardenItem.objectPlaced) return;

        _timeToPump -= Time.deltaTime;

        if (_timeToPump <= 0)
        {
            _timeToPump = Random.Range(timeToPump.x, timeToPump.y);

            // The cast truncates, so with (1, 50) a roll of 49.7 adds 49. Capacity is not clamped
            // here, so currCapacity can pass maxCapacity until LoadData clamps it.
            currCapacity += (int) Random.Range(minMaxQuantity.x, minMaxQuantity.y);
            doSimpleTween.Tween();
            // Energy is spent after the water is added, so the tick that uses the last unit still
            // produces water.
            UseEnergy();
            clickerReceiver.canClick = true;
            if (currCapacity >= maxCapacity)
            {               
                rotatePart.enabled = false;
                AudioManager2.instance.PlaySound_Local("Build_CapacityFull", transform.position, 1, 25);
                canWork = false;
                DoWorkingAnim();
            }
        }
    }
    /// <summary>
    /// Spends one energy and allows external charging; at zero or below it stops work and the
    /// spinning part.
    /// </summary>
    void UseEnergy()
    {
        energy--;
        build_ChargeByOthers.canCharge = true;
        if (energy <= 0)
        {
            canWork = false;
            rotatePart.enabled = false;
        }
    }
    void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }
    void DoWorkingAnim()
    {
        if (LeanTween.isTweening(wobbleTrans.gameObject)) return;

        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 1f * Random.Range(0.85f, 1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
    }
    public void ReturnItemsToPlayer()
    {
        InventoryManager.instance.AddItemToInv(waterInfo, currCapacity);
    }
    public void SaveData()
    {
        // Energy is saved unconditionally, including zero.
        gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_Energy", energy);
        if (currCapacity >= 1)
        {
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_currCapacity", currCapacity);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_currCapacity");
        }
    }
    public void LoadData()
    {
        // A missing key defaults to maxEnergy, so a newly built pump starts fully charged.
        energy = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_Energy", maxEnergy);
        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_currCapacity"))
            currCapacity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_currCapacity");
        if (currCapacity >= 1)
        {
            clickerReceiver.canClick = true;
            if (currCapacity >= maxCapacity)
            {
                currCapacity = maxCapacity;
                rotatePart.enabled = false;
                canWork = false;
                DoWorkingAnim();
            }
        }
        // Below max, other buildings may charge it; a non-positive saved value is clamped to 0 and
        // keeps the pump stopped.
        if(energy<maxEnergy)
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
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_WaterPumpManual(gardenItem, this);

        // Hint priority: Collect when water is stored, Charge when energy is below max, otherwise
        // none.
        if (currCapacity >= 1)
        {
            string keyWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
            interactable.interactHint = keyWord;
        }
        else if (energy < maxEnergy)
        {
            string keyWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Charge", "Charge");
            interactable.interactHint = keyWord;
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

            // Adds 20% of maxEnergy, rounded; with maxEnergy 25 that is 5.
            energy += Mathf.RoundToInt(maxEnergy * 0.2f);
            if (energy >= maxEnergy)
            {
                build_ChargeByOthers.canCharge = false;
                energy = maxEnergy;
            }
            canWork = true;
            rotatePart.enabled = true;
        }
    }
    /// <summary>
    /// Refills to the max regardless of current energy, and plays the tween, which ChargeByOthers
    /// does not.
    /// </summary>
    public void ChargeFullByOthers()
    {
        energy = maxEnergy;
        build_ChargeByOthers.canCharge = false;
        canWork = true;
        rotatePart.enabled = true;
        doSimpleTween.Tween();
    }
    public void DropItemsFromBreak()
    {
        // Credits the stored amount to the inventory without clearing currCapacity.
        InventoryManager.instance.AddItemToInv(waterInfo, currCapacity);

    }
}

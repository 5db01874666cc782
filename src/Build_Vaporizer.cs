using UnityEngine;

/// <summary>
/// Produces cloudInfo items over time while it has energy. Each cycle of 10 to 15 s adds 10 to 19
/// units, capped at maxCapacity, and costs one energy. A full or drained vaporizer stops until
/// collected or recharged. TakeOutItems collects the stock when there is one; otherwise it adds
/// energy. Energy and stock are saved per build, and LoadData restores the running, full or drained
/// state from them.
/// </summary>
public class Build_Vaporizer : MonoBehaviour
{
    [MinMaxSlider(1, 30)]
    public Vector2 timeToDrill = new Vector2(10, 15);
    public float _timeToDrill = 0;
    public int maxCapacity = 25;
    public int currCapacity = 0;
    public int maxEnergy = 25;
    public int energy = 0;
    public bool canWork = true;
    public ItemInfo cloudInfo;

    public Transform wobbleTrans;
    public Interactable interactable;
    public DoSimpleTween doSimpleTween;
    public rotateCube rotatePart;
    public Build_ChargeByOthers build_ChargeByOthers;
    public ParticleSystem smokeParticles;

    public GardenItem gardenItem;

    public Build_ClickerReceiver clickerReceiver;




    void Start()
    {
        // Random first countdown so new vaporizers do not all finish at the same moment.
        _timeToDrill = Random.Range(timeToDrill.x, timeToDrill.y);
    }





    public void TakeOutItems()
    {
        
        // The same interaction collects when anything is stored and charges when empty.
        if (currCapacity >= 1)
        {
            AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1f, 5f);
            ItemList.instance.SpawnItemPrefab(cloudInfo, transform.position, currCapacity);
            rotatePart.enabled = true;
            doSimpleTween.Tween();

            currCapacity = 0;
            // After collecting, work restarts only if energy remains.
            if(energy >= 1)
            {
                canWork = true;
                rotatePart.enabled = true;
            }

            // Nothing is left to click for until the next cycle produces.
            clickerReceiver.canClick = false;
            ResetWorkingAnim();
        }
        else
        {
            if (energy < maxEnergy)
            {
                // Adds 10, clamped to max; outside charge is refused after any manual charge, even
                // below max.
                energy += 10;
                if (energy >= maxEnergy)
                {
                    energy = maxEnergy;
                }
                build_ChargeByOthers.canCharge = false;
                canWork = true;
                UpdateKeyTips();
                InteractManager.instance.UpdateKeyTips();

                doSimpleTween.Tween();
                AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
            }
            else
            {

                // Empty and already full: nothing to do.
                AudioManager2.instance.PlaySound("Cancel");
                doSimpleTween.Tween();
            }
        }
    }


    public void TakeOutItemsFromClicker()
    {
        AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1f, 5f);
        // Unlike TakeOutItems, this does not check capacity. Work restarts only if energy is left.
        ItemList.instance.SpawnItemPrefab(cloudInfo, transform.position, currCapacity);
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

    void Update()
    {
        if(canWork == false)
        {
            return;
        }
        if (gardenItem.objectPlaced == false)
        {
            return;
        }


        _timeToDrill -= Time.deltaTime;

        if(_timeToDrill <= 0)
        {
            _timeToDrill = Random.Range(timeToDrill.x, timeToDrill.y);
            // The int overload gives 10 to 19. From 0, +14 gives 14; a later +12 reaches 26, which
            // clamps to 25 and stops the machine.
            currCapacity += UnityEngine.Random.Range(10, 20);

            doSimpleTween.Tween();
            clickerReceiver.canClick = true;
            smokeParticles.Play();
            
            if (currCapacity >= maxCapacity)
            {
                currCapacity = maxCapacity;
                rotatePart.enabled = false;

                AudioManager2.instance.PlaySound_Local("Build_CapacityFull", transform.position, 1f, 25f);

                // Update stays idle until a collection sets canWork again.
                canWork = false;
                DoWorkingAnim();
            }

            // Energy is spent on every cycle, including the one that fills it.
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
        if(LeanTween.isTweening(wobbleTrans.gameObject) == true)
        {
            
            return;
        }

        // Punch-eased squash repeating every 0.85 to 1.15 s, to show the machine is full.
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(.9f, 1.1f, .9f), 1f * Random.Range(.85f, 1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
    }
    void UseEnergy()
    {
        energy -= 1;
        if(energy <= 0)
        {
            // Outside charge is accepted only once energy is gone.
            build_ChargeByOthers.canCharge = true;
            rotatePart.enabled = false;
            canWork = false;
        }
    }


    public void ReturnItemsToPlayer()
    {
        // Adds the stored count to the inventory without clearing it.
        InventoryManager.instance.AddItemToInv(cloudInfo, currCapacity);
    }

    public void SaveData()
    {
        // Energy is always saved; an empty store deletes its key instead of saving 0.
        gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_Energy", energy);
        
        if (currCapacity >= 1)
        {
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity", currCapacity);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity");
        }
    }
    public void LoadData()
    {
        // A missing key loads as full energy.
        energy = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_Energy", maxEnergy);

        if(gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity") == true)
        {
            currCapacity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SoilMiner_currCapacity", 0);
            // Restores the state: a full store stays stopped and wobbling, and a partial one keeps
            // running.
            if(currCapacity >= 1)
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

        // Zero energy overrides the capacity restore and keeps the machine stopped.
        if (energy <= 0)
        {
            energy = 0;
            build_ChargeByOthers.canCharge = true;
            canWork = false;
        }
    }


    public void UpdateKeyTips()
    {
        //Update UI
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_Vaporizer(gardenItem, this);

        // Hint priority: collect, then charge, then none.
        if (currCapacity >= 1)
        {
            //Update normal interaction
            string translation = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
            interactable.interactHint = translation;
        }
        else if (energy < maxEnergy)
        {
            //Edit Interaction
            string translation = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Charge", "Charge");
            interactable.interactHint = translation;
        }
        else
        {
            //Edit Interaction
            interactable.interactHint = "";
        }

    }

    public void HideViewPanel()
    {
        //Close canvas
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Capacity();
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Energy();
    }

    public void ChargeByOthers()
    {
        if (energy < maxEnergy)
        {
            // 20% of max, rounded: 25 gives +5.
            energy += Mathf.RoundToInt((float)maxEnergy * .2f);
            if (energy >= maxEnergy)
            {
                energy = maxEnergy;
            }
            build_ChargeByOthers.canCharge = false;
            canWork = true;
            rotatePart.enabled = true;
        }
    }

    public void ChargeFullByOthers()
    {
        energy = maxEnergy;
        build_ChargeByOthers.canCharge = false;
        canWork = true;
        rotatePart.enabled = true;
        doSimpleTween.Tween();
    }
}

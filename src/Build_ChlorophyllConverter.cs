/*
 * Spends energy to break compatible props one at a time. While Searching, it polls a sphere at
 * random intervals for a TakeOutResource whose propName is listed. It then switches to Attacking
 * and damages that target on each interval until it breaks, spawning chlorophyll there. Each
 * damage tick costs one energy, and at zero the build halts until recharged by TryDoAction (+10),
 * ChargeByOthers (+20% of max) or ChargeFullByOthers. Build_ChargeByOthers.canCharge tracks
 * whether energy is below max, and energy is saved per placed build.
 */
using System.Collections.Generic;
using UnityEngine;

public class Build_ChlorophyllConverter : MonoBehaviour
{
    public bool canWork = true;

    /// <summary>
    /// Built from compatiblePropNames in Start for constant-time lookups; changes to the array
    /// after Start are not seen.
    /// </summary>
    private HashSet<string> _compatiblePropNames;
    public string[] compatiblePropNames;

    public ItemInfo chlorophyllItemInfo;

    public GardenItem gardenItem;

    private TakeOutResource currentResource;

    public Interactable interactable;

    public int maxEnergy = 25;
    public int energy = 25;

    public LineRenderer lr;
    public Transform orbTrans;

    float currDamage;

    public Build_RangeConfig build_RangeConfig;

    [MinMaxSlider(1f, 4f)]
    public Vector2 timeToBreak;
    /// <summary>
    /// A countdown shared by both states. It starts at its serialized value and is re-rolled within
    /// timeToBreak after each expiry.
    /// </summary>
    public float _timeToBreak;

    public float radius;
    public LayerMask interactMask;

    public DoSimpleTween doSimpleTween;
    public int minDamage = 10;
    public ParticleSystem energyParticles;

    public Build_ChargeByOthers build_ChargeByOthers;

    public enum State
    {
        Searching,
        Attacking
    }

    public State state = State.Searching;


    // Start is called before the first frame update
    void Start()
    {
        build_RangeConfig.radius = radius;
        _compatiblePropNames = new HashSet<string>(compatiblePropNames);
        energy = maxEnergy;
    }

    // Update is called once per frame
    void Update()
    {
        if (!canWork)
        {
            return;
        }
        if (!gardenItem.objectPlaced)
        {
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
            default:
                break;
        }
    }

    private void Update_Searching()
    {
        _timeToBreak -= Time.deltaTime;
        if (_timeToBreak <= 0)
        {
            _timeToBreak = Random.Range(timeToBreak.x, timeToBreak.y);
            var allResources = Physics.OverlapSphere(transform.position, radius, interactMask);
            // The loop has no break, so when several props match, the last compatible collider in
            // the results becomes the target.
            foreach (var col in allResources)
            {
                var _takeOutResource = col.GetComponent<TakeOutResource>();
                if (_takeOutResource != null)
                {
                    if (_compatiblePropNames.Contains(_takeOutResource.propName))
                    {
                        currentResource = _takeOutResource;
                        // Damage is a fifth of the prop's current health, but at least minDamage.
                        // For example, health 30 gives 6, raised to 10 by the default minimum,
                        // while health 200 gives 40.
                        currDamage = Mathf.Clamp(currentResource.health * 0.2f, minDamage, 999999);
                        lr.gameObject.SetActive(true);
                        lr.SetPosition(0, orbTrans.position);
                        lr.SetPosition(1, currentResource.transform.position + new Vector3(0, 0.3f, 0));
                        state = State.Attacking;
                    }
                }
            }
        }
    }

    private void Update_Attacking()
    {
        _timeToBreak -= Time.deltaTime;
        if (_timeToBreak <= 0)
        {
            _timeToBreak = Random.Range(timeToBreak.x, timeToBreak.y);
            // A destroyed target compares equal to null in Unity; the build then returns to
            // Searching without spending energy.
            if (currentResource != null)
            {
                doSimpleTween.Tween();
                if (currentResource.TryTakeOut_Structure(currDamage))
                {
                    lr.gameObject.SetActive(false);
                    state = State.Searching;
                    int itemQnt = 1;
                    //Upgrades
                    if (UpgradesData.instance.GetUpgrade_Bool(22))
                    {
                        // With upgrade 22 active, two items drop instead of one.
                        itemQnt++;
                    }
                    ItemList.instance.SpawnItemPrefab(chlorophyllItemInfo, currentResource.transform.position, itemQnt);
                }
                // Energy is spent on every hit, whether or not the prop broke.
                UseEnergy();
            }
            else
            {
                lr.gameObject.SetActive(false);
                state = State.Searching;
            }
        }
    }

    /// <summary>
    /// Any spend re-enables external charging. At zero the build halts, stops its particles and
    /// drops its target, so it resumes from Searching once recharged.
    /// </summary>
    private void UseEnergy()
    {
        energy--;
        build_ChargeByOthers.canCharge = true;
        if (energy <= 0)
        {
            canWork = false;
            if (energyParticles.isPlaying)
            {
                energyParticles.Stop();
            }
            currentResource = null;
            lr.gameObject.SetActive(false);
            state = State.Searching;
        }
    }
    /// <summary>
    /// Player recharge adds 10, capped at maxEnergy; for example, 20 of 25 becomes 30, is clamped
    /// to 25, and canCharge is cleared. At full energy it does nothing, so no sound or tween plays.
    /// </summary>
    public void TryDoAction()
    {
        if (energy < maxEnergy)
        {
            energy += 10;
            if (energy >= maxEnergy)
            {
                build_ChargeByOthers.canCharge = false;
                energy = maxEnergy;
            }
            canWork = true;
            if (!energyParticles.isPlaying)
            {
                energyParticles.Play();
            }
            UpdateKeyTips();
            InteractManager.instance.UpdateKeyTips();
            doSimpleTween.Tween();
            AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
        }
    }

    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_ChlorophyllConverter(gardenItem, this);
        if (energy < maxEnergy)
        {
            var str1 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Charge", "Charge");
            interactable.interactHint = str1;
        }
        else
        {
            interactable.interactHint = "";
        }
    }

    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Energy();
    }

    public void SaveData()
    {
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_ChlorophyllConverter_Energy", energy);
    }
    public void LoadData()
    {
        // A missing key loads as full energy. canCharge and canWork are only changed here when the
        // loaded energy is below max.
        energy = gardenItem.es3File.Load(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_ChlorophyllConverter_Energy", maxEnergy);
        if (energy < maxEnergy)
        {
            build_ChargeByOthers.canCharge = true;
            if (energy <= 0)
            {
                canWork = false;
            }
        }
    }
    public void ChargeByOthers()
    {
        if (energy < maxEnergy)
        {
            // Adds 20% of max, rounded; with maxEnergy 25 that is 5.
            energy += Mathf.RoundToInt(maxEnergy * 0.2f);
            if (energy >= maxEnergy)
            {
                build_ChargeByOthers.canCharge = false;
                energy = maxEnergy;
            }
            canWork = true;
            if (!energyParticles.isPlaying)
            {
                energyParticles.Play();
            }
        }
    }

    public void ChargeFullByOthers()
    {
        energy = maxEnergy;
        build_ChargeByOthers.canCharge = false;
        canWork = true;
        if (!energyParticles.isPlaying)
        {
            energyParticles.Play();
        }
        doSimpleTween.Tween();
    }
}

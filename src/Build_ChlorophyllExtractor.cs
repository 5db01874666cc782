/*
 * Harvests an area on a timer while powered. At every random interval it breaks all compatible
 * props inside radius at once, spawning chlorophyll at each and destroying it, then spends one
 * energy. It runs only while placed and while canWork holds. Energy hitting zero stops the build.
 * It is restored by TryDoAction (+10), ChargeByOthers (+20% of max, rounded) or ChargeFullByOthers
 * (to max). Energy is saved per placed build under its IG_NAME and IG_BUILD_ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class Build_ChlorophyllExtractor : MonoBehaviour
{
    [MinMaxSlider(1f, 4f)]
    public Vector2 timeToBreak;
    public float _timeToBreak;

    private HashSet<string> _compatiblePropNames;
    public string[] compatiblePropNames;

    public ItemInfo chlorophyllItemInfo;

    public GardenItem gardenItem;

    public Interactable interactable;

    public bool canWork = true;

    public int maxEnergy = 25;

    public int energy = 25;

    public Build_RangeConfig build_RangeConfig;
    public float radius = 6;
    public LayerMask interactMask;

    public DoSimpleTween doSimpleTween;

    public ParticleSystem energyParticles;

    public Build_ChargeByOthers build_ChargeByOthers;

    // Start is called before the first frame update
    void Start()
    {
        build_RangeConfig.radius = radius;
        _compatiblePropNames = new HashSet<string>(compatiblePropNames);
        // The first harvest waits a random delay within timeToBreak rather than the serialized
        // value.
        _timeToBreak = Random.Range(timeToBreak.x, timeToBreak.y);
    }

    // Update is called once per frame
    void Update()
    {
        // If either placement or canWork is false, the frame is skipped and the countdown stays
        // paused.
        if (!gardenItem.objectPlaced)
        {
            return;
        }
        if (!canWork)
        {
            return;
        }
        Update_Attacking();
    }

    private void Update_Attacking()
    {
        _timeToBreak -= Time.deltaTime;
        if (_timeToBreak <= 0)
        {
            _timeToBreak = Random.Range(timeToBreak.x, timeToBreak.y);
            // Records whether any prop broke this tick, so the tween plays once rather than once
            // per prop.
            bool atLeastBreak = false;
            var allResources = Physics.OverlapSphere(transform.position, radius, interactMask);
            foreach (var col in allResources)
            {
                var _takeOutResource = col.GetComponent<TakeOutResource>();
                if (_takeOutResource != null)
                {
                    if (_compatiblePropNames.Contains(_takeOutResource.propName))
                    {
                        int itemQnt = 1;
                        //Upgrades
                        if (UpgradesData.instance.GetUpgrade_Bool(22))
                        {
                            itemQnt++;
                        }
                        // Each prop yields one item, or two with upgrade 22 active.
                        ItemList.instance.SpawnItemPrefab(chlorophyllItemInfo, _takeOutResource.transform.position, itemQnt);
                        // Destroy takes effect at the end of the frame, so the prop's transform is
                        // still readable for the particle and sound calls below.
                        Destroy(_takeOutResource.gameObject);
                        MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", _takeOutResource.transform.position + _takeOutResource.particlesOffset, Quaternion.identity);
                        AudioManager2.instance.PlaySound_Local(_takeOutResource.SFX_death, _takeOutResource.transform.position, 3f, 20f);
                        AudioManager2.instance.PlaySound_Local("Prop_Death2", _takeOutResource.transform.position, 3f, 20f);
                        atLeastBreak = true;
                    }
                }
            }
            if (atLeastBreak)
            {
                doSimpleTween.Tween();
            }
            // Energy is spent every tick, even when no compatible prop was in range.
            UseEnergy();
        }
    }
    /// <summary>
    /// Spending re-enables external charging; at zero the build stops and its particles end.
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
        }
    }
    /// <summary>
    /// Adds 10, capped at maxEnergy; for example, 18 becomes 25 and canCharge is cleared. At full
    /// energy it does nothing, so no feedback plays.
    /// </summary>
    public void TryDoAction()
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

    /// <summary>
    /// Refreshes the energy panel and shows a Charge hint only while below full; at full the hint
    /// is empty.
    /// </summary>
    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_ChlorophyllExtractor(gardenItem, this);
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
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_ChlorophyllExtractor_Energy", energy);
    }

    public void LoadData()
    {
        // A missing key means full energy. A saved value at or below zero is stored as 0 and stops
        // the build.
        energy = gardenItem.es3File.Load(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_ChlorophyllExtractor_Energy", maxEnergy);
        if (energy < maxEnergy)
        {
            build_ChargeByOthers.canCharge = true;
            if (energy <= 0)
            {
                canWork = false;
                energy = 0;
            }
        }
    }
    public void ChargeByOthers()
    {
        if (energy < maxEnergy)
        {
            // Adds 20% of max, rounded: with maxEnergy 25 that is 5, so 22 becomes 27 and is
            // capped to 25.
            energy += Mathf.RoundToInt(maxEnergy * 0.2f);
            if (energy >= maxEnergy)
            {
                energy = maxEnergy;
                build_ChargeByOthers.canCharge = false;
            }
            canWork = true;
            if (!energyParticles.isPlaying)
            {
                energyParticles.Play();
            }
        }
    }

    /// <summary>
    /// Refills unconditionally and always plays the tween, unlike ChargeByOthers.
    /// </summary>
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

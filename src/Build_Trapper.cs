/*
 * Captures enemies on a fixed interval while it has energy. Once placed and working, every
 * timeToAttack seconds it captures each EnemyHealth within radius and spends one energy whether or
 * not anything was caught. At zero energy it stops. Energy returns by player action (+10), by
 * other builds (20% of max) or fully. The canCharge flag on Build_ChargeByOthers records whether
 * it will accept charge.
 */
using UnityEngine;

public class Build_Trapper : MonoBehaviour
{
    public float timeToAttack = 10f;
    /// <summary>
    /// Starts at 0, so the first sweep happens on the first working frame.
    /// </summary>
    public float _timeToAttack = 0f;
    public float radius = 5f;
    public int maxEnergy = 25;
    public int energy = 0;
    /// <summary>
    /// Cleared when energy runs out; every charging method sets it again.
    /// </summary>
    public bool canWork = true;
    public LayerMask enemyMask;
    public DoSimpleTween doSimpleTween;
    public ParticleSystem energyParticles;
    public Interactable interactable;
    public GardenItem gardenItem;

    public Build_RangeConfig build_RangeConfig;
    public Build_ChargeByOthers build_ChargeByOthers;



    void Start()
    {
        build_RangeConfig.radius = radius;
    }


    void Update()
    {
        if(gardenItem.objectPlaced == false)
        {
            return;
        }
        
        if(canWork == false)
        {
            return;
        }


        Update_Searching();
    }

    void Update_Searching()
    {
        //Animal capture attack
        //Detect enemies within radius


        _timeToAttack -= Time.deltaTime;

        if (_timeToAttack <= 0)
        {
            _timeToAttack = timeToAttack;
            Collider[] enemies = Physics.OverlapSphere(transform.position, radius, enemyMask);

            // Tweens when any collider on enemyMask is found, even one without EnemyHealth.
            if(enemies.Length >= 1)
            {
                doSimpleTween.Tween();
            }
            
            //Capture enemies!
            for (int i = 0; i < enemies.Length; i++)
            {
                EnemyHealth enemyHealth = enemies[i].GetComponent<EnemyHealth>();
                if (enemyHealth != null)
                {
                    enemyHealth.CaptureEnemyAndSpawnItem();
                }
            }

            // Spent on every sweep, including empty ones, so 25 energy lasts 25 intervals.
            UseEnergy();
        }
    }
    void UseEnergy()
    {
        energy -= 1;
        // Set on every use, so a trapper that has spent any energy accepts outside charge.
        build_ChargeByOthers.canCharge = true;
        if (energy <= 0)
        {
            canWork = false;

            if (energyParticles.isPlaying == true)
            {
                energyParticles.Stop();
            }
        }
    }

    public void TryDoAction()
    {
        if (energy < maxEnergy)
        {
            // With maxEnergy 25 and energy 20, this gives 30, clamped to 25, and refuses further
            // outside charge. At full energy the call does nothing.
            energy += 10;
            if (energy >= maxEnergy)
            {
                energy = maxEnergy;
                build_ChargeByOthers.canCharge = false;
            }
            canWork = true;

            if (energyParticles.isPlaying == false)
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
        //Update UI
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_Trapper(gardenItem, this);

        if (energy < maxEnergy)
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
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Energy();
    }

    public void SaveData()
    {
        gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Trapper_Energy", energy);
    }
    public void LoadData()
    {
        // A missing key loads as full energy, so a new build starts charged.
        energy = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Trapper_Energy", maxEnergy);
        if (energy < maxEnergy)
        {
            build_ChargeByOthers.canCharge = true;
            // Zero or negative loaded energy is clamped to 0 and work stays off until recharged.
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
            // 20% of max, rounded: 25 gives +5.
            energy += Mathf.RoundToInt((float)maxEnergy * .2f);
            if (energy >= maxEnergy)
            {
                energy = maxEnergy;
                build_ChargeByOthers.canCharge = false;
            }
            canWork = true;

            if (energyParticles.isPlaying == false)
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
        if (energyParticles.isPlaying == false)
        {
            energyParticles.Play();
        }

        doSimpleTween.Tween();
    }

}

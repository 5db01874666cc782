/*
 * Runs a two-state loop for an automated defender while it is placed and powered. In Searching it
 * waits a random interval from timeToAttack, scans a sphere of radius for enemies, locks onto one
 * and draws a beam from orbTrans to it. In Attacking it strikes on the same kind of interval,
 * capturing capturable enemies or damaging the rest, and goes back to Searching when the target
 * dies or disappears. Every strike costs one energy; at zero the turret stops until charged by the
 * player (+10), by other builds (+20% of maxEnergy) or fully.
 */
using UnityEngine;

public class Build_SlayerManual : MonoBehaviour
{
    [MinMaxSlider(1, 4)]
    public Vector2 timeToAttack;
    /// <summary>
    /// Countdown shared by both states; each expiry draws a new interval from timeToAttack.
    /// </summary>
    public float _timeToAttack;

    public float radius;
    public LayerMask enemyMask;

    public bool canWork = true;
    public int energy;
    public int maxEnergy = 25;

    public DoSimpleTween doSimpleTween;
    public GardenItem gardenItem;

    private EnemyHealth currentEnemy;
    public LineRenderer lr;
    public Transform orbTrans;
    public Interactable interactable;

    public ParticleSystem energyParticles;
    public int minDamage = 10;
    public int maxDamage = 10;

    /// <summary>
    /// Damage per strike, fixed when a target is locked.
    /// </summary>
    private float currDamage;
    public float dropLootMult = 1;

    public Build_RangeConfig build_RangeConfig;
    public Build_ChargeByOthers build_ChargeByOthers;

    public enum State { Searching, Attacking }
    public State state;

    private void Start()
    {
        // Copies radius into build_RangeConfig so both use the same value.
        build_RangeConfig.radius = radius;
    }

    private void Update()
    {
        // canWork is false once energy has run out, and the whole state machine freezes until a
        // charge.
        if (canWork == false)
        {
            return;
        }

        if (gardenItem.objectPlaced == false)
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
        }
    }

    private void Update_Searching()
    {
        _timeToAttack -= Time.deltaTime;
        if (_timeToAttack <= 0)
        {
            _timeToAttack = Random.Range(timeToAttack.x, timeToAttack.y);

            Collider[] enemies = Physics.OverlapSphere(transform.position, radius, enemyMask);
            // Every enemy with EnemyHealth overwrites the previous choice, so the last one in the
            // overlap results becomes the target.
            foreach (Collider enemy in enemies)
            {
                EnemyHealth enemyHealth = enemy.GetComponent<EnemyHealth>();
                if (enemyHealth != null)
                {
                    currentEnemy = enemyHealth;
                    // Damage is 20% of the target's health at lock time, clamped to [minDamage,
                    // maxDamage]. 200 health gives 40, which the default bounds of 10 and 10 clamp
                    // to 10; with bounds 5 and 50 it would stay 40.
                    currDamage = currentEnemy.health * 0.2f;
                    currDamage = Mathf.Clamp(currDamage, minDamage, maxDamage);

                    lr.gameObject.SetActive(true);
                    lr.SetPosition(0, orbTrans.position);
                    // Aims 0.3 units above the target's pivot.
                    lr.SetPosition(1, currentEnemy.transform.position + new Vector3(0, 0.3f, 0));

                    state = State.Attacking;
                }
            }
        }
    }

    private void Update_Attacking()
    {
        _timeToAttack -= Time.deltaTime;
        if (_timeToAttack <= 0)
        {
            _timeToAttack = Random.Range(timeToAttack.x, timeToAttack.y);
            // A destroyed target compares equal to null under Unity's object equality, which sends
            // the turret back to Searching.
            if (currentEnemy != null)
            {
                doSimpleTween.Tween();

                if (currentEnemy.canCapture)
                {
                    currentEnemy.CaptureEnemyAndSpawnItem();
                }
                else
                {
                    // A true result from TryKill_Structure is treated as a kill: drops spawn and
                    // the turret searches again.
                    if (currentEnemy.TryKill_Structure(currDamage))
                    {
                        currentEnemy.SpawnDrops(dropLootMult, currentEnemy.transform.position);
                        lr.gameObject.SetActive(false);
                        state = State.Searching;

                        build_ChargeByOthers.canCharge = true;
                    }
                }

                // Energy is spent on every strike, whether it captured, damaged or killed.
                UseEnergy();
            }
            else
            {
                lr.gameObject.SetActive(false);
                state = State.Searching;
            }
        }

        // Runs every frame so the beam follows a moving target between strikes.
        if (currentEnemy != null)
        {
            if (lr.gameObject.activeSelf)
            {
                lr.SetPosition(0, orbTrans.position);
                lr.SetPosition(1, currentEnemy.transform.position + new Vector3(0, 0.3f, 0));
            }
        }
        else
        {
            lr.gameObject.SetActive(false);
            state = State.Searching;
        }
    }

    private void UseEnergy()
    {
        energy--;
        // Any spend leaves energy below the maximum, so chargers are allowed again.
        build_ChargeByOthers.canCharge = true;

        if (energy <= 0)
        {
            // When energy is empty, the turret stops working, drops the target and hides the beam,
            // so a later charge starts from Searching.
            canWork = false;

            if (energyParticles.isPlaying)
            {
                energyParticles.Stop();
            }

            currentEnemy = null;
            lr.gameObject.SetActive(false);
            state = State.Searching;
        }
    }

    /// <summary>
    /// Player charge adds 10 energy, capped at maxEnergy. With the default 25, 20 becomes 30, is
    /// clamped to 25, and closes charging by others. Does nothing when already full.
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
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_SlayerManual(gardenItem, this);

        if (energy < maxEnergy)
        {
            string handlerActionCharge = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Charge", "Charge");
            interactable.interactHint = handlerActionCharge;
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
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SlayerManual_Energy", energy);
    }

    public void LoadData()
    {
        // A build with no saved energy starts full.
        energy = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_SlayerManual_Energy", maxEnergy);
        if (energy < maxEnergy)
        {
            // Below max, other builds may charge it; at zero it stays idle until charged.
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
            // Adds 20% of max, rounded: 5 with the default 25, so a drained turret needs five of
            // these charges to fill.
            energy += Mathf.RoundToInt(maxEnergy * 0.2f);
            if (energy >= maxEnergy)
            {
                build_ChargeByOthers.canCharge = false;
                energy = maxEnergy;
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
        // Fills completely whatever the current energy and closes charging by others.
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

/*
 * Periodically damages resource objects in widening rings around itself, powered by energy. While
 * placed and charged, Update counts down a timer jittered 10% around timeToAttack. Each expiry
 * starts the DoAttackAnim coroutine and spends one energy. The coroutine grows a visible sphere in
 * three steps and, shortly after each step, hits every TakeOutResource in a growing radius,
 * spawning drops from those that accept the hit. The player adds 10 energy via TryDoAction, and
 * other buildings add 20% or fill it completely. Energy particles play while powered and stop when
 * energy reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PolyLabs;

public class Build_WearStation : MonoBehaviour
{
    /// <summary>
    /// Seconds left until the next attack.
    /// </summary>
    float _timeToAttack;
    public float timeToAttack=10;
    public float radius;
    public int energy;
    public int minDamage = 10;
    public int maxDamage = 10;
    public int maxEnergy = 25;
    /// <summary>
    /// Starts true; cleared when energy runs out or when LoadData finds no energy.
    /// </summary>
    public bool canWork =true;
    public LayerMask interactMask;
    public DoSimpleTween doSimpleTween;
    public ParticleSystem[] energyParticles;
    public GardenItem gardenItem;
    public Interactable interactable;
    public GameObject ballRadius;
    public Build_RangeConfig build_RangeConfig;
    public Build_ChargeByOthers build_ChargeByOthers;
    public AudioSource sfx_Attack;
    void Start()
    {
        // Pushes this station's radius to the range config component.
        build_RangeConfig.radius = radius;
        _timeToAttack = timeToAttack * Random.Range(0.9f, 1.1f);
    }
    void Update()
    {
        if (!gardenItem.objectPlaced) return;
        if (!canWork) return;

        Update_Searching();
    }
    void Update_Searching()
    {
        _timeToAttack -= Time.deltaTime;

        if (_timeToAttack <= 0)
        {
            _timeToAttack = timeToAttack * Random.Range(0.9f, 1.1f);

            // Started by name so OnDisable can stop it by name; its waits add up to 3.7 seconds,
            // so a timeToAttack shorter than that lets runs overlap.
            StartCoroutine("DoAttackAnim");

            // Energy is spent as the attack starts, so the attack that uses the last unit still
            // runs in full.
            UseEnergy();

        }
    }

    void DamageResources(float _radius)
    {
        // Only colliders on interactMask layers are found, and only those carrying TakeOutResource
        // are hit.
        Collider[] allColliders = Physics.OverlapSphere(transform.position, _radius, interactMask);

        foreach (Collider eCollider in allColliders)
        {
            
            TakeOutResource takeOutResource = eCollider.GetComponent<TakeOutResource>();
            if (takeOutResource != null)
            {

                // Damage is 20% of current health clamped to the min..max range; with the default
                // 10/10 every hit is 10, while with 5/30 a health of 100 gives 20.
                var tDamage = (int)Mathf.Clamp(takeOutResource.health * 0.2f, minDamage, maxDamage);
                if (takeOutResource.TryTakeOut_Structure(tDamage))
                {
                    takeOutResource.SpawnDrops(1);
                }
            }
        }
    }
    /// <summary>
    /// The base size is two thirds of radius; e.g. radius 9 gives sphere scales 6, 12 and 18 and
    /// hit radii 3, 6 and 9, so the last pulse reaches the full radius.
    /// </summary>
    IEnumerator DoAttackAnim()
    {
        var _radius = radius * 2 / 3;

        ballRadius.transform.localScale = Vector3.zero;
        doSimpleTween.Tween();
        var tScale = new Vector3(_radius, _radius, _radius);
        LeanTween.cancel(ballRadius.gameObject);
        LeanTween.scale(ballRadius.gameObject, tScale, 0.5f).setEase(LeanTweenType.easeInOutExpo);
        sfx_Attack.Play();
        // The short wait lets each sphere step start growing before its hit lands.
        yield return new WaitForSeconds(0.2f);
        DamageResources(_radius/2);

        yield return new WaitForSeconds(0.8f);
        doSimpleTween.Tween();
        tScale = new Vector3(_radius, _radius, _radius)*2;
        LeanTween.cancel(ballRadius.gameObject);
        LeanTween.scale(ballRadius.gameObject, tScale, 0.5f).setEase(LeanTweenType.easeInOutExpo);
        sfx_Attack.Play();
        yield return new WaitForSeconds(0.2f);
        DamageResources(_radius);
        yield return new WaitForSeconds(0.8f);
        doSimpleTween.Tween();
        tScale = new Vector3(_radius, _radius, _radius) * 3;
        LeanTween.cancel(ballRadius.gameObject);
        LeanTween.scale(ballRadius.gameObject, tScale, 0.5f).setEase(LeanTweenType.easeInOutExpo);
        sfx_Attack.Play();
        yield return new WaitForSeconds(0.2f);
        DamageResources(_radius*3/2);
        // Holds the largest ring for 1.5 seconds, then shrinks it to nothing over another 1.5.
        yield return new WaitForSeconds(1.5f);
        LeanTween.cancel(ballRadius.gameObject);
        LeanTween.scale(ballRadius.gameObject, Vector3.zero, 1.5f).setEase(LeanTweenType.easeInOutExpo);


    }
    private void OnDisable()
    {
        // Stopping the coroutine and zeroing the sphere means a disabled station leaves no sphere
        // showing and no scale tween running.
        StopCoroutine("DoAttackAnim");
        ballRadius.transform.localScale = Vector3.zero;
        LeanTween.cancel(ballRadius.gameObject);

    }
    void UseEnergy()
    {
        energy--;
        build_ChargeByOthers.canCharge = true;
        if (energy <= 0)
        {
            canWork = false;
            // Particles stop only when energy runs out, not on every use.
            for (int i = 0; i < energyParticles.Length; i++)
            {
                if (energyParticles[i].isPlaying) energyParticles[i].Stop();
            }
        }
    }
    public void TryDoAction()
    {
        // At full energy the interaction does nothing.
        if (energy < maxEnergy)
        {
            energy += 10;
            if (energy >= maxEnergy)
            {
                energy = maxEnergy;
                build_ChargeByOthers.canCharge = false;
            }
            canWork = true;
            for (int i = 0; i < energyParticles.Length; i++)
            {
                if (!energyParticles[i].isPlaying) energyParticles[i].Play();
            }

            UpdateKeyTips();
            InteractManager.instance.UpdateKeyTips();
            doSimpleTween.Tween();
            AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");

        }

    }
    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_WearStation(gardenItem, this);
        // Shows Charge while energy is below max, otherwise a blank hint.
        if (energy < maxEnergy)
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
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Energy();
    }
    public void SaveData()
    {
        gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WearStation_Energy", energy);
    }
    public void LoadData()
    {
        // A missing key defaults to maxEnergy, so a new station starts fully charged.
        energy = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WearStation_Energy", maxEnergy);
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
            
            // Adds 20% of maxEnergy, rounded; with 25 that is 5, clamped at the max.
            energy += Mathf.RoundToInt(maxEnergy * 0.2f);
            if (energy >= maxEnergy)
            {
                energy = maxEnergy;
                build_ChargeByOthers.canCharge = false;
            }
            
            canWork = true;
            for (int i = 0; i < energyParticles.Length; i++)
            {
                if (!energyParticles[i].isPlaying) energyParticles[i].Play();
            }
        }
    }
    public void ChargeFullByOthers()
    {

        energy = maxEnergy;
        build_ChargeByOthers.canCharge = false;
        canWork = true;
        for (int i = 0; i < energyParticles.Length; i++)
        {
            if (!energyParticles[i].isPlaying) energyParticles[i].Play();
        }
        doSimpleTween.Tween();
    }
}

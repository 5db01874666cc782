/*
 * Runs the same timed three-pulse attack as the energy-powered station but needs no energy: it
 * fires whenever it is placed. The timer is jittered 10% around timeToAttack. Each expiry starts
 * DoAttackAnim, which grows a sphere in three steps and damages resources in radii half the
 * sphere's scale. Successful hits spawn drops scaled by itemsDropMult. OnDisable stops the
 * coroutine and hides the sphere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_WearStationVoid : MonoBehaviour
{
    float _timeToAttack;
    public float timeToAttack=10;
    public float radius;
    public int minDamage = 10;
    public int maxDamage = 10;
    /// <summary>
    /// Passed to SpawnDrops for every resource that accepts a hit; the default 2 compares with the
    /// 1 used by the energy-powered station.
    /// </summary>
    public float itemsDropMult = 2;
    public LayerMask interactMask;
    public DoSimpleTween doSimpleTween;
    public GardenItem gardenItem;
    public GameObject ballRadius;
    public Build_RangeConfig build_RangeConfig;
    public AudioSource sfx_Attack;
    void Start()
    {
        build_RangeConfig.radius = radius;

        _timeToAttack = timeToAttack * Random.Range(0.9f, 1.1f);
    }
    void Update()
    {
        // Only placement gates the attacks; there is no energy or work flag.
        if (!gardenItem.objectPlaced) return;
        Update_Searching();
    }
    void Update_Searching()
    {
        _timeToAttack -= Time.deltaTime;

        if (_timeToAttack <= 0)
        {
            _timeToAttack = timeToAttack * Random.Range(0.9f, 1.1f);

            // Started by name to pair with the name-based StopCoroutine in OnDisable.
            StartCoroutine("DoAttackAnim");

        }
    }

    void DamageResources(float _radius)
    {
        Collider[] allColliders = Physics.OverlapSphere(transform.position, _radius, interactMask);

        foreach (Collider eCollider in allColliders)
        {
            
            TakeOutResource takeOutResource = eCollider.GetComponent<TakeOutResource>();
            if (takeOutResource != null)
            {

                // Damage is 20% of health clamped to min..max; e.g. with 5/30, health 100 gives
                // 20.
                var tDamage = (int)Mathf.Clamp(takeOutResource.health * 0.2f, minDamage, maxDamage);
                if (takeOutResource.TryTakeOut_Structure(tDamage))
                {
                    takeOutResource.SpawnDrops(itemsDropMult);
                }
            }
        }
    }
    IEnumerator DoAttackAnim()
    {
        // E.g. radius 9 gives a base of 6, sphere scales 6, 12 and 18, and hit radii 3, 6 and 9.
        var _radius = radius * 2 / 3;

        ballRadius.transform.localScale = Vector3.zero;
        doSimpleTween.Tween();
        var tScale = new Vector3(_radius, _radius, _radius);
        LeanTween.cancel(ballRadius.gameObject);
        LeanTween.scale(ballRadius.gameObject, tScale, 0.5f).setEase(LeanTweenType.easeInOutExpo);
        sfx_Attack.Play();

        yield return new WaitForSeconds(0.2f);
        DamageResources(_radius / 2);

        yield return new WaitForSeconds(0.8f);
        doSimpleTween.Tween();
        tScale = new Vector3(_radius, _radius, _radius) * 2;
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
        DamageResources(_radius * 3 / 2);
        // Holds the largest ring 1.5 seconds before shrinking it away over 1.5 seconds.
        yield return new WaitForSeconds(1.5f);
        LeanTween.cancel(ballRadius.gameObject);
        LeanTween.scale(ballRadius.gameObject, Vector3.zero, 1.5f).setEase(LeanTweenType.easeInOutExpo);


    }
    private void OnDisable()
    {
        StopCoroutine("DoAttackAnim");
        ballRadius.transform.localScale = Vector3.zero;
        LeanTween.cancel(ballRadius.gameObject);

    }

}

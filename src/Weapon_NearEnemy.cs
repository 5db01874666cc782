/*
 * Fires bursts of projectiles at an enemy within 8 units. Each ShootProjectile call either
 * searches for a target or, once one is held, faces it and starts the Shoot coroutine, so a call
 * with no target only searches. Shoot spawns quantity projectiles spaced by delayBetween, each
 * handed this weaponStats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon_NearEnemy : MonoBehaviour
{
    public WeaponStats weaponStats;
    float quantity = 1;
    [Space]
	public GameObject projectile;
    public Transform firePoint;
    public float delayBetween;
    public int loseAccuracyOnShoot;
    public Vector2 accuracy;
    public string sfx;
    Transform target;

    void Start()
    {
        Invoke("Setup", 0.25f);
    }

    void Setup()
    {
        // Until Setup runs quantity stays 1; a stat of 2.6 rounds to 3 shots.
        quantity = Mathf.RoundToInt(weaponStats.stat_projectileQuantity);
    }

    public void ShootProjectile()
    {


        if (target == null)
        {
            Collider[] _coll = Physics.OverlapSphere(transform.position, 8, LayerMask.GetMask("Enemy"));

            if (_coll.Length >= 1)
            {
                target = _coll[0].transform;
            }
        }
        else
        {
            transform.LookAt(target);

            StartCoroutine("Shoot");
        }
    }

    IEnumerator Shoot()
    {
        for (int i = 0; i < quantity; i++)
        {
            AudioManager2.instance.PlaySound(sfx);

            // From shot index loseAccuracyOnShoot onward each shot adds a random yaw within
            // accuracy, and these turns accumulate.
            if (i >= loseAccuracyOnShoot)
            {
                transform.Rotate(new Vector3(0f, Random.Range(accuracy.x, accuracy.y), 0f));
            }

            Instantiate(projectile, firePoint.position, transform.rotation).GetComponent<WeaponProjectileData>().weapon = weaponStats;
            yield return new WaitForSeconds(delayBetween);
        }
    }
}

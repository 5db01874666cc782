/*
 * Projectile hitbox that plays its sound on spawn and destroys itself after as many hits as its
 * weapon's pierce stat.
 */
using UnityEngine;

public class HitDamageEnemy : MonoBehaviour
{
    public WeaponProjectileData projectileData;

    [Space()]
    private float damage;

    public float damageMultDifference = 0.25f;

    public int knockbackIntensity;

    public int knockbackDir = 1;

    private int currTimes = 0;

    private int maxTimes = 1;

    public string soundFX;

    private void Start()
    {
        damage = projectileData.weapon.stat_damage;

        // A pierce of 2.6 rounds to 3 hits; with 0 or 1 the first hit destroys it.
        maxTimes = Mathf.RoundToInt(projectileData.weapon.stat_pierce);

        AudioManager2.instance.PlaySound(soundFX);
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.GetComponent<EnemyHealth>() != null)
        {
            print(11111);

            currTimes++;

            if (currTimes >= maxTimes)
            {
                Destroy(this.gameObject);
            }
        }

        // This check is separate from the enemy check, so an enemy collider on layer 6 counts
        // twice.
        if (collision.gameObject.layer == 6)
        {
            currTimes++;

            if (currTimes >= maxTimes)
            {
                Destroy(this.gameObject);
            }
        }
    }
}

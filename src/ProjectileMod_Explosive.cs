/*
 * Deals area damage at the projectile's position. A share of the projectile's damage is applied to
 * resources on the Interact layer within range and to enemies on the Enemy layer. Drops spawn for
 * each target whose take-out or kill call returns true.
 */
using UnityEngine;

public class ProjectileMod_Explosive : MonoBehaviour
{
    public ProjectileMovement projectileMovement;
    public string sfx_Explosion;
    public GameObject explosionParticles;
    [Range(0f, 1f)]
    public float damagePercentage = 0.2f;
    public float range = 3f;

    public void DoExplosion()
    {
        // Particles and sound play even when nothing is in reach.
        Instantiate(explosionParticles, transform.position, Quaternion.identity);

        //----------Explosion Damage--------------------
        float damage = projectileMovement.projectileDamage.damage * damagePercentage;

        Collider[] trees = Physics.OverlapSphere(transform.position, range, LayerMask.GetMask("Interact"));
        foreach (Collider t in trees)
        {
            //Tree
            TakeOutResource trees2 = t.GetComponent<TakeOutResource>();
            if (trees2 != null)
            {
                if(trees2.TryTakeOut_Spells(damage))
                    trees2.SpawnDrops(1f);
            }
        }      
        
        // Enemies are searched within a fixed radius of 12, not within range.
        Collider[] enemies = Physics.OverlapSphere(transform.position, 12, LayerMask.GetMask("Enemy"));
        foreach (Collider t in enemies)
        {
            EnemyHealth enemyHealth = t.GetComponent<EnemyHealth>();
            if (enemyHealth != null)
            {
                if (enemyHealth.TryKill_Structure(damage))
                    enemyHealth.SpawnDrops(1f, enemyHealth.transform.position);
            }
        }
        
        AudioManager2.instance.PlaySound_Local(sfx_Explosion, transform.position, 5f, 10f);
    }
}

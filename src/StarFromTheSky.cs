/*
 * A falling star that flies toward a target point, damages creatures it passes through and
 * explodes on first contact with solid geometry. SetupStar supplies the target and the parent for
 * the fallen star; Start reads the target to set a constant velocity. When it explodes, it damages
 * resources and enemies in a radius, places a randomly rotated fallen star on the ground and
 * detaches its effects. It then plays a sound, destroys itself and shakes the camera if the garden
 * is nearby.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarFromTheSky : MonoBehaviour
{
    public float forceToMove = 5f;
    public LayerMask solidMask;
    public LayerMask creatureMask;
    public Vector3 locationToHit;

    public GameObject fallenStarGO;
    public GameObject starCollideParticles;

    public int minDamage = 1500;
    public float radiusOfExplosion = 3f;

    [Range(0f, 1f)]
    public float enemyPercentageOfHealth = 0.1f;

    public Transform detachParent;

    Transform propParent;
    Rigidbody rb;

    List<EnemyHealth> enemyHealths = new List<EnemyHealth>();
    bool hasExploded;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The target must already be set through SetupStar by this point, which means straight
        // after Instantiate in the same frame; otherwise the star heads toward the default
        // locationToHit.
        rb.velocity = (locationToHit - transform.position).normalized * forceToMove;
    }

    public void SetupStar(Vector3 _hitPos, Transform _propParent)
    {
        locationToHit = _hitPos;
        propParent = _propParent;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Tests this collider's layer bit against the mask: layer 8 checks bit 1<<8.
        if ((creatureMask & (1 << other.transform.gameObject.layer)) > 0 )
        {
           
            // A one-unit ray along the flight direction finds the EnemyHealth to hit, rather than
            // using the trigger collider itself.
            Physics.Raycast(transform.position, (locationToHit - transform.position).normalized, out RaycastHit hit, 1f, creatureMask);
            if(hit.collider != null)
            {
                EnemyHealth enemy = hit.collider.GetComponent<EnemyHealth>();

                // The list keeps an enemy from being damaged twice while the star passes through
                // its colliders.
                if (enemy != null && !enemyHealths.Contains(enemy))
                {
                    // Damage is the larger of a share of current health and minDamage: 20000
                    // health at 0.1 deals 2000, while 5000 health gives 500, which is raised to
                    // 1500.
                    float damage = enemy.health * enemyPercentageOfHealth;
                    if (damage < minDamage)
                    {
                        damage = minDamage;
                    }

                    enemy.DamageEnemy_General(damage);
                    enemyHealths.Add(enemy);
                }
            }
        }

        // hasExploded makes the explosion run once even if several solid colliders are entered.
        if (!hasExploded && (solidMask & (1 << other.transform.gameObject.layer)) > 0)
        {
            hasExploded = true;
            Instantiate(starCollideParticles, transform.position, Quaternion.identity);


            // Resource props on the Interact layer in the radius are hit with minDamage as
            // structure damage, and drops spawn only when TryTakeOut_Structure returns true.
            Collider[] obj_InterArea = Physics.OverlapSphere(transform.position, radiusOfExplosion, LayerMask.GetMask("Interact"));
            foreach (Collider prop in obj_InterArea)
            {
                var script = prop.GetComponent<TakeOutResource>();

                if (script != null && script.TryTakeOut_Structure(minDamage))
                {
                    script.SpawnDrops(1f);
                }
            }

            Collider[] hitInPos = Physics.OverlapSphere(transform.position, radiusOfExplosion, LayerMask.GetMask("Enemy"));
            foreach (Collider prop in hitInPos)
            {
                var enemy = prop.GetComponent<EnemyHealth>();
                if (enemy != null)
                {
                    float damage = enemy.health * enemyPercentageOfHealth;
                    if (damage < minDamage)
                    {
                        damage = minDamage;
                    }
                    enemy.DamageEnemy_General(damage);
                }
            }

            // Casts up to five units along the flight path to place the fallen star on the
            // surface; if nothing is hit, it spawns at the star's own position.
            Physics.Raycast(transform.position, (locationToHit - transform.position).normalized, out RaycastHit hit, 5f, solidMask);

            float x = Random.Range(0f, 360f);
            float y = Random.Range(0f, 360f);
            float z = Random.Range(0f, 360f);

            Quaternion rot = Quaternion.Euler(x, y, z);


            if (hit.collider != null)
            {
                Instantiate(fallenStarGO, hit.point, rot).transform.SetParent(propParent);
            }
            else
            {
                Instantiate(fallenStarGO, transform.position, rot).transform.SetParent(propParent);
            }

            AudioManager2.instance.PlaySound_Local("Env_StarHitFloor", transform.position, 5f, 35f);
            // detachParent is unparented before Destroy, so its children outlive the star; the
            // added DestroyAfterTime gets a timeToDestroy of 3.
            detachParent.parent = null;
            detachParent.gameObject.AddComponent<DestroyAfterTime>().timeToDestroy = 3f;

            Destroy(gameObject);

            // Destroy is deferred to the end of the frame, so the transform is still readable
            // here; the shake applies only within 20 units of the garden.
            if (Vector3.Distance(PlayerGarden.instance.transform.position, transform.position) < 20f)
            {
                CameraShake.instance.Add(0.3f, 8f, 0.65f);
            }
        }
    }
}

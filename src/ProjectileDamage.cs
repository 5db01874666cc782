/*
 * Handles a projectile's trigger hits on walls and props, using values set by
 * ProjectileMovement.SetBullet. Each counted hit spends lifes, spawns hit particles and plays a
 * local sound, and onNoLifesEvent fires once lifes is zero or below. Prop hits also pass this
 * component to the hit object's interaction, resource and enemy handlers. The last hit transform
 * is kept for SetNewParentOfParticles.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileDamage : MonoBehaviour
{
    public UnityEvent onWallCollEvent;
    public UnityEvent onNoLifesEvent;
    public SphereCollider coll;
    public ProjectileMovement projectileMovementParent;
    [HideInInspector]
    public GameObject projectileHitParticles;
    [HideInInspector]
    public bool magicDamage;
    [HideInInspector]
    public int damage;
    public int knockback;
    [HideInInspector]
    public int lifes;
    [HideInInspector]
    public int lifesLostUponHitWall;
    /// <summary>
    /// Cooldown, counted down every frame, that ignores further wall contacts for 0.1 s after one
    /// registers.
    /// </summary>
    float delayToDetectanotherWall;
    [HideInInspector]
    public Block blockColl;
    public string sfx_Hit;
    public bool canTouch_Wall = true;
    public bool canTouch_Props = true;

    void Start()
    {

    }

    void Update()
    {
        delayToDetectanotherWall -= Time.deltaTime;
    }

    public void SetupInfo(float _radius, string _sfx_Hit)
    {
        coll.radius = _radius;
        sfx_Hit = _sfx_Hit;
    }

    Transform collTrans;
    void OnTriggerEnter(Collider other)
    {
        if (canTouch_Wall)
        {
            // Layers 6, 19, 20 and 21 are treated as walls.
            if (other.gameObject.layer == 6 || other.gameObject.layer == 19 || other.gameObject.layer == 20 || other.gameObject.layer == 21)
            {
                // Keeps one impact that touches several adjacent wall colliders from costing lifes
                // more than once.
                if (delayToDetectanotherWall > 0)
                    return;

                collTrans = other.transform;
                blockColl = other.GetComponent<Block>();

                delayToDetectanotherWall = 0.1f;
                Instantiate(projectileHitParticles, transform.position, Quaternion.identity);

                // With the ProjectileInfo default of 9999 and 1 life, a wall hit drops lifes to
                // -9998, so onNoLifesEvent fires.
                lifes -= lifesLostUponHitWall;
                if (lifes <= 0)
                    onNoLifesEvent.Invoke();

                // Fires on every counted wall hit, after onNoLifesEvent when both apply.
                onWallCollEvent.Invoke();

                AudioManager2.instance.PlaySound_Local(sfx_Hit, transform.position, 3f, 20f);
            }
        }

        if (canTouch_Props)
        {
            // Props on layers 9 and 11 cost exactly one life per hit, with no cooldown.
            if (other.gameObject.layer == 9 || other.gameObject.layer == 11)
            {
                collTrans = other.transform;
                Instantiate(projectileHitParticles, transform.position, Quaternion.identity);
                lifes--;
                if (lifes <= 0)
                    onNoLifesEvent.Invoke();
                other.GetComponent<Interactable>().Interact_Projectile();

                TakeOutResource takeOutResource = other.GetComponent<TakeOutResource>();
                // A damage of 0 still triggers the interaction but skips resource and enemy
                // damage.
                if (takeOutResource != null && damage != 0)
                {
                    takeOutResource.TryTakeOut_Projectile(this);
                }

                EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
                if (enemyHealth != null && damage != 0)
                {
                    enemyHealth.DamageEnemy_Projectile(this);
                }

                AudioManager2.instance.PlaySound_Local(sfx_Hit, transform.position, 3f, 20f);
            }
        }
    }


    public void DetachParticles()
    {
        projectileMovementParent.DetachParticles();
    }

    public void SetNewParentOfParticles()
    {
        print(collTrans);
        // Without a recorded hit, the particles are removed at once instead of being attached to a
        // surface.
        if (collTrans == null)
        {
            print(111111);
            Destroy(projectileMovementParent.particlesGO.gameObject);
            return;
        }

        print(projectileMovementParent.particlesGO.name);
        projectileMovementParent.particlesGO.transform.SetParent(collTrans);
        projectileMovementParent.particlesGO.GetComponent<ProjectileDustDestroy>().DestroyParticles();
    }
}

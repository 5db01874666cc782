/*
 * Drives a projectile. SetBullet copies a ProjectileInfo into the rigidbody, this component and
 * its ProjectileDamage, and SetDestination gives the launch velocity. Each frame, curve values are
 * added to the velocity and the projectile turns to face it. After destroyAfterTime, it detaches
 * its particles, destroys itself and fires onDestroyByTimeEvent. FixedUpdate applies gravity
 * scaled by gravityScale.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileMovement : MonoBehaviour
{
    public UnityEvent onDestroyByTimeEvent;
    public ProjectileInfo projectileInfo;
    [Space]
    public Rigidbody rb;
    public ProjectileDamage projectileDamage;
    public float projectileSpeed;
    public AnimationCurve movementSide;
    public AnimationCurve movementHeight;
    public AnimationCurve movementForward;
    float currentTime;
    public GameObject particlesGO;

    void Start()
    {
        // Needs projectileInfo assigned before the first frame, either in the inspector or through
        // SetBullet.
        timeToDestroy = projectileInfo.destroyAfterTime;
    }

    void Update()
    {
        MoveToTarget();

        timeToDestroy -= Time.deltaTime;
        if (timeToDestroy <= 0)
        {
            DetachParticles();
            Destroy(gameObject);
            // Destroy takes effect at the end of the frame, so this event still runs after the
            // call.
            onDestroyByTimeEvent.Invoke();
        }

        transform.rotation = Quaternion.LookRotation(rb.velocity);
    }

    private void FixedUpdate()
    {
        // This acceleration adds to the rigidbody's built-in gravity when useGravity is on.
        rb.AddForce(Physics.gravity * gravityScale, ForceMode.Acceleration);
    }

    void MoveToTarget()
    {
        rb.velocity += new Vector3(movementSide.Evaluate(TimeManagement()), 0, 0);
        rb.velocity += new Vector3(0, movementHeight.Evaluate(currentTime / projectileInfo.destroyAfterTime), 0);
        rb.velocity += new Vector3(0, 0, movementForward.Evaluate(TimeManagement()));
    }

    float TimeManagement()
    {
        currentTime += Time.deltaTime;
        return currentTime / projectileInfo.destroyAfterTime;
    }

    public void SetDestination(Vector3 _dir)
    {
        // Velocity is direction times projectileSpeed, so a unit direction gives exactly that
        // speed; the curve clock also restarts.
        rb.velocity = _dir * projectileSpeed;
        currentTime = 0;
    }

    float timeToDestroy;
    public float gravityScale;
    public void SetBullet(ProjectileInfo _projectileInfo)
    {
        projectileInfo = _projectileInfo;
        particlesGO = Instantiate(projectileInfo.projectileParticles, transform);
        particlesGO.transform.localPosition = Vector3.zero;
        particlesGO.transform.Rotate(new Vector3(0, -90, 0));

        projectileSpeed = projectileInfo.projectileSpeed;
        rb.useGravity = projectileInfo.useGravity;
        rb.drag = projectileInfo.drag;
        rb.angularDrag = projectileInfo.drag;
        if (projectileInfo.canBounce)
        {
            // Bouncing projectiles get a solid collider at 85% of projectileSize, with the physic
            // material applied; for example, 0.5 gives a radius of 0.425.
            gameObject.AddComponent<SphereCollider>().radius = projectileInfo.projectileSize - (projectileInfo.projectileSize * 0.15f);
            gameObject.GetComponent<SphereCollider>().material = projectileInfo.physicMaterial;
        }
        gravityScale = projectileInfo.gravityScale;
        movementSide = projectileInfo.movementSide;
        movementHeight = projectileInfo.movementHeight;
        movementForward = projectileInfo.movementForward;

        projectileDamage.magicDamage = projectileInfo.magicDamage;
        projectileDamage.damage = projectileInfo.damage;
        projectileDamage.lifes = projectileInfo.lifes;
        projectileDamage.lifesLostUponHitWall = projectileInfo.lifesLostUponHitWall;
        projectileDamage.projectileHitParticles = projectileInfo.projectileHitParticles;
        projectileDamage.SetupInfo(projectileInfo.projectileSize, projectileInfo.sfx_Hit);
    }

    public void DetachParticles()
    {
        // Unparenting lets the particles outlive the projectile while they fade.
        particlesGO.transform.parent = null;
        particlesGO.GetComponent<ProjectileDustDestroy>().DestroyParticles();
    }
}

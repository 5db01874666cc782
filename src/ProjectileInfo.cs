/*
 * Asset describing one projectile type, copied into ProjectileMovement and ProjectileDamage by
 * SetBullet.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Projectile Info", menuName = "Projectile Info")]
public class ProjectileInfo : ScriptableObject
{
    [Header("REFERENCES")]
    public GameObject projectileParticles;
    public GameObject projectileHitParticles;
    /// <summary>
    /// Curves are sampled with elapsed time divided by destroyAfterTime, so their useful input
    /// range is 0 to 1.
    /// </summary>
    public AnimationCurve movementSide;
    public AnimationCurve movementHeight;
    public AnimationCurve movementForward;
    public string sfx_Hit;
    public bool useGravity;
    public float drag;
    public bool canBounce;
    public PhysicMaterial physicMaterial;
    [Header("PROPERTIES")]
    public bool magicDamage = true;
    public int damage = 1;
    public int lifes = 1;
    /// <summary>
    /// This large default means a single wall hit uses up every life.
    /// </summary>
    public int lifesLostUponHitWall = 9999;

    public float destroyAfterTime = 3f;
    public float projectileSize = 0.5f;
    public float projectileSpeed = 30f;
    public float gravityScale = 1f;
}

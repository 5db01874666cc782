/*
 * Turns cardLevel into weapon stats by sampling each inspector curve at that level once in Start
 * and storing the results in hidden float fields that other scripts read, such as
 * stat_projectileQuantity in Weapon_NearEnemy.
 */
using UnityEngine;

public class WeaponStats : MonoBehaviour
{
	public int cardLevel;
    [Header("Stats")]
    public AnimationCurve stat_Duration; [HideInInspector] public float stat_duration;
    public AnimationCurve stat_Damage; [HideInInspector] public float stat_damage;
    public AnimationCurve stat_Lifetime; [HideInInspector] public float stat_lifetime;
    public AnimationCurve stat_Cooldown; [HideInInspector] public float stat_cooldown;
    public AnimationCurve stat_ProjectileQuantity; [HideInInspector] public float stat_projectileQuantity;
    public AnimationCurve stat_BulletScale; [HideInInspector] public float stat_bulletScale;
    public AnimationCurve stat_Pierce; [HideInInspector] public float stat_pierce;
    void Start()
    {
        stat_duration = GetStat_Duration();
        stat_damage = stat_Damage.Evaluate(cardLevel);
        stat_lifetime = stat_Lifetime.Evaluate(cardLevel);
        stat_cooldown = stat_Cooldown.Evaluate(cardLevel);
        stat_projectileQuantity = stat_ProjectileQuantity.Evaluate(cardLevel);
        stat_bulletScale = stat_BulletScale.Evaluate(cardLevel);
        stat_pierce = stat_Pierce.Evaluate(cardLevel);

        // Cooldown is kept at 0.25 or more, so a curve value of 0.1 becomes 0.25 while 3 stays 3.
        stat_cooldown = Mathf.Clamp(stat_cooldown, 0.25f, 99999f);
    }
    /// <summary>
    /// Samples the curve at the current cardLevel on each call, whereas stat_duration keeps the
    /// value taken in Start.
    /// </summary>
    public float GetStat_Duration()
    {
        return stat_Duration.Evaluate(cardLevel);
    }
}

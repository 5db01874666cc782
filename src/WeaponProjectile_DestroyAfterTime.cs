/*
 * Destroys a projectile after its weapon's stat_lifetime, which replaces the 2-second default in
 * Start.
 */
using UnityEngine;

public class WeaponProjectile_DestroyAfterTime : MonoBehaviour
{
	public WeaponProjectileData projectileData;

	[Space]
	private float time = 2f;

	private void Start()
	{
		time = projectileData.weapon.stat_lifetime;
		Object.Destroy(base.gameObject, time);
	}
}

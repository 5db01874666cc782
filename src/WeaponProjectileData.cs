/*
 * Scales a projectile evenly on all three axes to its weapon's stat_bulletScale; weapon must be
 * assigned before Start.
 */
using UnityEngine;

public class WeaponProjectileData : MonoBehaviour
{
	[HideInInspector]
	public WeaponStats weapon;

	private void Start()
	{
		base.transform.localScale = new Vector3(weapon.stat_bulletScale, weapon.stat_bulletScale, weapon.stat_bulletScale);
	}
}

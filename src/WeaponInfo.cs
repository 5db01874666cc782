/*
 * Defines a weapon asset holding the shoot sound, the base projectile and its info, a min/max
 * bullet count from 1 to 10, the delay between bullets, and min/max spread on each axis from 0 to
 * 0.5.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Weapon Info", menuName = "Weapon Info")]
public class WeaponInfo : ScriptableObject
{
	public string sfx_Shoot;

	public ProjectileMovement bulletBasePrefab;

	public ProjectileInfo projectileInfo;

	[MinMaxSlider(1f, 10f)]
	public Vector2 quantityBullets = new Vector2(1f, 1f);

	[Range(0f, 1f)]
	public float timeBetweenBullets = 0.1f;

	[MinMaxSlider(0f, 0.5f)]
	public Vector2 bulletSpreadX;

	[MinMaxSlider(0f, 0.5f)]
	public Vector2 bulletSpreadY;
}

/*
 * Fires a weapon automatically every stat_cooldown seconds, playing shootSFX and raising
 * onShootEvent on each shot.
 */
using UnityEngine;
using UnityEngine.Events;

public class Weapon : MonoBehaviour
{
	public string shootSFX = "Weapon_IronSword";

	public WeaponStats weaponStats;

	[Space]
	public UnityEvent onShootEvent;

	public bool startWithCooldown;

	/// <summary>
	/// Starts at zero, so the first shot fires on the first frame unless startWithCooldown is set.
	/// </summary>
	private float _cooldown;

	private void Start()
	{
		if (startWithCooldown)
		{
			_cooldown = weaponStats.stat_cooldown;
		}
	}

	private void Update()
	{
		// Uses scaled time, so firing stops while timeScale is zero. The cooldown resets to the
		// full value, so at most one shot fires per frame.
		_cooldown -= Time.deltaTime;
		if (!(_cooldown <= 0f))
		{
			return;
		}
		_cooldown = weaponStats.stat_cooldown;
		AudioManager2.instance.PlaySound(shootSFX);
		onShootEvent.Invoke();
	}
}

/*
 * Creates a short-lived area effect that damages resources and enemies in a sphere at fixed
 * intervals, then stops its particles and destroys itself.
 */
using UnityEngine;

public class WeaponEffect_BlackHole : MonoBehaviour
{
	public float radius = 3f;

	public float effectDuration = 5f;

	public float tickDuration = 0.25f;

	public float damagePerTick = 100f;

	/// <summary>
	/// The tick countdown starts at 0 unless set in the Inspector, so the first damage tick happens
	/// on the first frame. With the defaults, that gives about 21 ticks over 5 seconds.
	/// </summary>
	public float _tickDuration;

	public LayerMask interactMask;

	public ParticleSystem[] particleSystems;

	public Transform[] detachChildren;

	private void Start()
	{
		AudioManager2.instance.PlaySound_Local("Projectile_Break_3", base.transform.position, 5f, 30f);
	}

	private void Update()
	{
		effectDuration -= Time.deltaTime;
		_tickDuration -= Time.deltaTime;
		if (_tickDuration <= 0f)
		{
			_tickDuration = tickDuration;
			Collider[] array = Physics.OverlapSphere(base.transform.position, radius, interactMask);
			int num = array.Length;
			// Only the first 20 resource colliders found are hit per tick. Enemies below have no
			// such cap.
			if (num > 20)
			{
				num = 20;
			}
			for (int i = 0; i < num; i++)
			{
				if (!(array[i] != null))
				{
					continue;
				}
				TakeOutResource component = array[i].GetComponent<TakeOutResource>();
				// Drops are spawned only when the take-out call returns true for that tick's
				// damage; enemies are handled the same way.
				if (component != null && component.TryTakeOut_Structure(damagePerTick))
				{
					component.SpawnDropsAndPickUp();
				}
			}
			Collider[] array2 = Physics.OverlapSphere(base.transform.position, radius, LayerMask.GetMask("Enemy"));
			for (int j = 0; j < array2.Length; j++)
			{
				if (!(array2[j] != null))
				{
					continue;
				}
				EnemyHealth component2 = array2[j].GetComponent<EnemyHealth>();
				if (component2 != null && component2.TryKill_Structure(damagePerTick))
				{
					component2.SpawnDropsAndPickup(1f);
				}
			}
		}
		// This check runs after the tick, so a final tick can still land in the frame the effect
		// ends.
		if (effectDuration <= 0f)
		{
			for (int k = 0; k < detachChildren.Length; k++)
			{
				// Children are detached before the object is destroyed, so they are not destroyed
				// along with it.
				detachChildren[k].DetachChildren();
			}
			ParticleSystem[] array3 = particleSystems;
			foreach (ParticleSystem particleSystem in array3)
			{
				particleSystem.Stop();
			}
			Object.Destroy(base.gameObject);
		}
	}
}

/*
 * Pooled object that counts down from defTimerToDestroy after being requested from the pool, then
 * returns itself to ObjectPooler when the timer hits zero.
 */
using MyPooler;
using UnityEngine;

public class GenericObject : MonoBehaviour, IPooledObject
{
	public string poolTag;

	public bool isActive;

	public float defTimerToDestroy = 3f;

	public float timeToDestroy = 3f;

	public void OnRequestedFromPool()
	{
		isActive = true;
		timeToDestroy = defTimerToDestroy;
	}

	public void DiscardToPool()
	{
		ObjectPooler.Instance.ReturnToPool(poolTag, base.gameObject);
		isActive = false;
	}

	private void Update()
	{
		if (isActive)
		{
			timeToDestroy -= Time.deltaTime;
			if (timeToDestroy <= 0f)
			{
				DiscardToPool();
			}
		}
	}
}

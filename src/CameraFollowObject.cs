/*
 * Turns this object to face target on each physics step, or resets its rotation when no target is
 * set.
 */
using UnityEngine;

public class CameraFollowObject : MonoBehaviour
{
	public Transform target;
	public float smoothSpeed = 0.125f;
	public Vector3 offset;

	private void FixedUpdate()
	{
		if (target == null)
		{
			transform.rotation = Quaternion.identity;
			return;
		}
		transform.LookAt(target);
	}
}

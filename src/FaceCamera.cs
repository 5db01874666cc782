/*
 * Turns this object to match the main camera's yaw, repeating every waitTime seconds from a
 * coroutine started on enable.
 */
using System;
using System.Collections;
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
	private Camera cam;

	private Transform camTrans;

	[Range(0.01f, 1.0f)]
	public float waitTime = 0.1f;

	private void Start()
	{
		cam = Camera.main;
		camTrans = cam.transform;
	}

	void OnEnable()
	{
		StartCoroutine(CallFunctionWithDelay(waitTime));
	}

	IEnumerator CallFunctionWithDelay(float delay)
	{
		while (true)
		{
			yield return new WaitForSeconds(delay);
			RotateObject();
		}
	}

	private void RotateObject()
	{
		// Only yaw is copied, so the object stays upright: a camera at (30, 90, 0) gives (0, 90,
		// 0).
		this.transform.rotation = Quaternion.Euler(0.0f, camTrans.rotation.eulerAngles.y, 0.0f);
	}
}

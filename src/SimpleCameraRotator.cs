/*
 * Spins this object about its vertical axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class SimpleCameraRotator : MonoBehaviour
{
	public float rotationSpeed = -15;
    void Update()
    {
		gameObject.transform.Rotate(0, Time.deltaTime*rotationSpeed, 0);
        }
}

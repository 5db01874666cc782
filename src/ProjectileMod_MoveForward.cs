/*
 * On start, gives the rigidbody one impulse along its forward axis, with a strength picked between
 * minForce and maxForce.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileMod_MoveForward : MonoBehaviour
{
    public float minForce = 10f;
    public float maxForce = 10f;
    Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.AddForce(transform.forward * Random.Range(minForce, maxForce), ForceMode.Impulse);
    }
}

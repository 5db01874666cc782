/*
 * Destroys its own GameObject timeToDestroy seconds after Start.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float timeToDestroy = 3f;

    void Start()
    {
        Destroy(gameObject, timeToDestroy);
    }
}

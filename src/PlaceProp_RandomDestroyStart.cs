/*
 * Removes its object at start with probability prob; for example, 0.3 removes about 30% of
 * instances.
 */
using UnityEngine;

public class PlaceProp_RandomDestroyStart : MonoBehaviour
{
    [Range(0, 1)] public float prob;

    private void Start()
    {
        if (Random.value < prob)
        {
            Destroy(gameObject);
        }
    }
}

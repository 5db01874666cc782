/*
 * Every timeToSpawnResource seconds, asks the Block on one random solidMask collider within radius
 * to generate a prop.
 */
using UnityEngine;

public class StatusEffect_PotionOfResources : MonoBehaviour
{
    public float timeToSpawnResource;
    float _timeToSpawnResource;
    public float radius;
    public LayerMask solidMask;

    void Start()
    {
        
    }

    void Update()
    {
        _timeToSpawnResource += Time.deltaTime;
        if (_timeToSpawnResource >= timeToSpawnResource)
        {
            // Resetting to zero drops any overshoot, so each interval starts from the frame the
            // check fired.
            _timeToSpawnResource = 0f;

            Collider[] collidersInSphere = Physics.OverlapSphere(transform.position, radius, solidMask);

            // Try to generate resource
            if (collidersInSphere.Length >= 1)
            {
                // Integer Random.Range excludes its upper bound, so the index is always valid; a
                // collider without Block skips this interval.
                Block block = collidersInSphere[Random.Range(0, collidersInSphere.Length)].GetComponent<Block>();
                if (block != null)
                {
                    block.GenerateProp();
                }
            }    
        }
    }
}

/*
 * Every timeToSpawnCreature seconds, asks the Block on one random solidMask collider within radius
 * to generate a creature.
 */
using UnityEngine;

public class StatusEffect_PotionOfCreatures : MonoBehaviour
{
    public float timeToSpawnCreature;
    float _timeToSpawnCreature;
    public float radius;
    public LayerMask solidMask;

    void Start()
    {
        
    }

    void Update()
    {
        _timeToSpawnCreature += Time.deltaTime;
        if (_timeToSpawnCreature >= timeToSpawnCreature)
        {
            // Resetting to zero drops any overshoot, so each interval starts from the frame the
            // check fired.
            _timeToSpawnCreature = 0f;

            Collider[] collidersInSphere = Physics.OverlapSphere(transform.position, radius, solidMask);

            // Try to generate creature
            if (collidersInSphere.Length >= 1)
            {
                // Integer Random.Range excludes its upper bound, so the index is always valid; a
                // collider without Block skips this interval.
                Block block = collidersInSphere[Random.Range(0, collidersInSphere.Length)].GetComponent<Block>();
                if (block != null)
                {
                    block.GenerateCreature();
                }
            }    
        }
    }
}

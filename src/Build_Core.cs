/*
 * Once placed, spawns a balloon every timeToSpawn seconds at a random spot around the core and
 * gives the balloon this core's transform as its parent reference.
 */
using UnityEngine;

public class Build_Core : MonoBehaviour
{
    public float _timeToSpawn;
    public float timeToSpawn = 1f;
    public float radius;
    public BalloonAI balloonPrefab;
    GardenItem gardenItem;

    void Start()
    {
        gardenItem = GetComponent<GardenItem>();
    }

    void Update()
    {
        if(!gardenItem.objectPlaced){
            return;
        }
        
        _timeToSpawn -= Time.deltaTime;

        if(_timeToSpawn <= 0f){
            _timeToSpawn = timeToSpawn;

            // Offsets are uniform in ±radius on X and Z, 3 units above the core.
            Vector3 pos = transform.position + new Vector3(Random.Range(-radius, radius), 3f, Random.Range(-radius, radius));
            BalloonAI balloon = Instantiate(balloonPrefab, pos, Quaternion.identity);
            balloon.coreParent = this.transform;
        }

    }
}

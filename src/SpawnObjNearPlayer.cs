/*
 * Spawns objPrefab at this object's position the first time the player enters its trigger, then
 * raises onSpawnEvent. A roll in Start can disable it for good, and oneTime keeps it to at most
 * one spawn.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpawnObjNearPlayer : MonoBehaviour
{
    public UnityEvent onSpawnEvent;
    public GameObject objPrefab;
    [Range(0f, 1f)]
    public float probToSpawn = 0.5f;
    public bool oneTime;

    // Start is called before the first frame update
    void Start()
    {
        // Random.value lies in 0..1, so with probToSpawn 0.5 about half of instances are marked
        // used and never spawn.
        if (Random.value > probToSpawn)
        {
            oneTime = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (oneTime)
            return;

        if (other.GetComponent<PlayerHealth>() != null)
        {
            SpawnObject();
        }
    }

    public void SpawnObject()
    {
        if (oneTime)
            return;
        // The flag is set before instantiating, so a listener on onSpawnEvent that calls
        // SpawnObject again returns at once.
        oneTime = true;
        GameObject go = Instantiate(objPrefab, transform.position, Quaternion.identity);
        onSpawnEvent.Invoke();
    }
}

/*
 * Leaves a trail of oil while it lives: every second it spawns oilInFloorPrefab under the object
 * at height 0.01, parents it to the dungeon group, and destroys itself after timerTotalTime
 * seconds.
 */
using UnityEngine;

public class ConsumableEffect_Oil : MonoBehaviour
{
    public float timerTotalTime = 15;
    public GameObject oilInFloorPrefab;
    /// <summary>
    /// timerToDrop starts at 0, so the first oil patch appears on the first Update.
    /// </summary>
    float timerToDrop;
    private void Start()
    {
    }


    void Update()
    {
        timerTotalTime -= Time.deltaTime;

        timerToDrop -= Time.deltaTime;
        if (timerToDrop <= 0)
        {
            GameObject oil = Instantiate(oilInFloorPrefab, new Vector3(transform.position.x, 0.01f, transform.position.z), Quaternion.identity);
            oil.transform.SetParent(DungeonGenerator.instance.dungeonGroup.transform);
            timerToDrop = 1f;
        }

        if (timerTotalTime <= 0)
        {
            Destroy(gameObject);
        }
    }
}

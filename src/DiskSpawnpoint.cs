/*
 * Registers this spawn point in DungeonGenerator's diskSpawnpoint list on Start.
 */
using UnityEngine;

public class DiskSpawnpoint : MonoBehaviour
{
    void Start()
    {
        DungeonGenerator.instance.diskSpawnpoint.Add(this);
    }
}

/*
 * Registers this spawn point in DungeonGenerator's doorSpawnpoints list on Start.
 */
using UnityEngine;

public class DoorSpawnpoint : MonoBehaviour
{
    void Start()
    {
        DungeonGenerator.instance.doorSpawnpoints.Add(this);
    }
}

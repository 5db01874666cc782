/*
 * Adds itself to DungeonGenerator's exitSpawnpoints list on Start, which needs the generator
 * instance already set.
 */
using UnityEngine;

public class ExitSpawnpoint : MonoBehaviour
{
    void Start()
    {
        DungeonGenerator.instance.exitSpawnpoints.Add(this);
    }
}

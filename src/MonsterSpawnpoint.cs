/*
 * Adds itself to DungeonMonsterManager's monster spawnpoint list at Start. The manager instance
 * must already be set.
 */
using UnityEngine;

public class MonsterSpawnpoint : MonoBehaviour
{
    void Start()
    {
        DungeonMonsterManager.instance.monsterSpawnpoints.Add(this);
    }
}

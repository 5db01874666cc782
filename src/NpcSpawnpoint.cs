/*
 * Adds itself to DungeonMonsterManager's NPC spawnpoint list at Start. The manager instance must
 * already be set.
 */
using UnityEngine;

public class NpcSpawnpoint : MonoBehaviour
{
    void Start()
    {
        DungeonMonsterManager.instance.npcSpawnpoints.Add(this);
    }
}

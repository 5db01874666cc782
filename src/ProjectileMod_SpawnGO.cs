/*
 * Spawns itemToSpawn at the projectile's position with no rotation.
 */
using UnityEngine;

public class ProjectileMod_SpawnGO : MonoBehaviour
{
    public GameObject itemToSpawn;

    public void SummonObject()
    {
        Instantiate(itemToSpawn, transform.position, Quaternion.identity);
    }
}

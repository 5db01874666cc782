/*
 * Places the propConfig prop on the ground below the projectile, inside the Block it last hit,
 * when that block allows it.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileMod_SpawnProp : MonoBehaviour
{
    public ProjectileDamage projectileDamage;
    public LayerMask solidMask;
    public TakeOutResource takeOutResource;
    public PropConfig propConfig;


    public void SummonProp()
    {
        RaycastHit hit;
        // The ray starts 1 unit up and reaches 1.5 down, so ground up to half a unit below the
        // projectile is found.
        if (Physics.Raycast(transform.position + new Vector3(0, 1f, 0), Vector3.down, out hit, 1.5f, solidMask))
        {
            if (projectileDamage.blockColl != null)
            {
                if (projectileDamage.blockColl.CanPropSpawnInBlock(takeOutResource))
                {
                    projectileDamage.blockColl.GenerateCustomPropAtPos(propConfig, hit.point);
                }
            }

        }
    }
}

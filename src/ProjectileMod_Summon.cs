/*
 * Spawns a creature on the ground below the projectile in the Block it last hit; with no ground or
 * no block, it plays a cancel sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileMod_Summon : MonoBehaviour
{
    public ProjectileDamage projectileDamage;
    public LayerMask solidMask;

    public void SummonCreature()
    {
        RaycastHit hit;
        // The ray starts 1 unit up and reaches 1.5 down, so ground within 0.5 below the projectile
        // is accepted.
        if (Physics.Raycast(transform.position + new Vector3(0, 1f, 0), Vector3.down, out hit, 1.5f, solidMask))
        {
            if (projectileDamage.blockColl != null)
            {
                projectileDamage.blockColl.GenerateCreature_AtPos(hit.point);
            }
            else
            {
                AudioManager2.instance.PlaySound("Projectile_Break_Cancel");
            }
        }
        else
        {
            AudioManager2.instance.PlaySound("Projectile_Break_Cancel");
        }
    }
}

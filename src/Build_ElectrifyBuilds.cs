/*
 * Notifies each Build_CollectorInv on the Build layer within radius, adding electricity in one
 * method and removing it in the other. Each call rescans, so only builds in range at that moment
 * are affected.
 */
using UnityEngine;

public class Build_ElectrifyBuilds : MonoBehaviour
{
    /// <summary>
    /// Overwritten by the electrifier's Start with its own radius.
    /// </summary>
    public float radius = 10f;
    public void UpdateElectricity()
    {
        // Get collectors on range
        Collider[] collidersSphere = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));
        for (int i = 0; i < collidersSphere.Length; i++)
        {
            Build_CollectorInv build_CollectorInv = collidersSphere[i].GetComponent<Build_CollectorInv>();
            if(build_CollectorInv != null) {build_CollectorInv.AddElectricity();}
        }
    }
    public void RemoveElectricity()
    {
        // Get collectors on range
        Collider[] collidersSphere = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));
        for (int i = 0; i < collidersSphere.Length; i++)
        {
            Build_CollectorInv build_CollectorInv = collidersSphere[i].GetComponent<Build_CollectorInv>();
            if(build_CollectorInv != null) {build_CollectorInv.RemoveElectricity();}
        }
    }
}

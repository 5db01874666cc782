/*
 * Trigger volume that reports to IslandsManager when any collider enters or leaves its island. It
 * ignores contacts during the first second, and islands whose generator list is empty.
 */
using UnityEngine;

public class DetectIslandArea : MonoBehaviour
{
    public IsleParentGenerator isleParentGenerator;

    bool active;
    private void Start()
    {
        Invoke("Activate", 1f);   
    }

    void Activate()
    {
        active = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!active)
            return;


        // Enter and exit use the same checks, so an island with no generators never becomes
        // current.
        if (isleParentGenerator.isleGenerators.Count == 0)
            return;


        IslandsManager.instance.SetCurrentIsland(isleParentGenerator,true);
   

    }
    private void OnTriggerExit(Collider other)
    {
        if (!active)
            return;
        if (isleParentGenerator.isleGenerators.Count == 0)
            return;

        IslandsManager.instance.ExitCurrentIsland();

    }
}

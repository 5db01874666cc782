/*
 * Keeps the island core builds placed on one island and switches them together. Removing the last
 * listed core takes the island's biome out of IslandsManager's passive list and plays the off
 * sound. The On, Off and load paths each toggle every listed core, and only the On path plays a
 * sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class IPG_PassiveIsland : MonoBehaviour
{
    public IsleParentGenerator IPG;
    public List<Build_IslandCore> build_IslandCores;

    public void RemoveIslandCoreFromIsland(Build_IslandCore _build)
    {
        // Cores that are not listed are ignored, so a repeated removal cannot remove the passive
        // island twice.
        if (build_IslandCores.Contains(_build))
        {
            build_IslandCores.Remove(_build);

            if(build_IslandCores.Count == 0)
            {
                IslandsManager.instance.RemovePassiveIsland(IPG.biomeIndex);
                AudioManager2.instance.PlaySound("Build_IslandCore_Off");
            }
        }
    }

    public void SetPassiveIsland_On()
    {
        for (int i = 0; i < build_IslandCores.Count; i++)
        {
            build_IslandCores[i].ToggleState(true);
        }
        AudioManager2.instance.PlaySound("Build_IslandCore_On");
    }

    public void SetPassiveIsland_Off()
    {
        for (int i = 0; i < build_IslandCores.Count; i++)
        {
            build_IslandCores[i].ToggleState(false);
        }
    }

    /// <summary>
    /// Turns every core on, like SetPassiveIsland_On, but plays no sound.
    /// </summary>
    public void UpdateFromLoad()
    {
        
        for (int i = 0; i < build_IslandCores.Count; i++)
        {
            build_IslandCores[i].ToggleState(true);
        }
    }
}

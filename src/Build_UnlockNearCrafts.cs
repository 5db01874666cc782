/*
 * Adds extra recipes to matching workbenches within 2 units. Each time it is enabled it waits one
 * frame and searches nearby builds. It gives moreCraftRecipesList to each Build_Craft whose
 * gardenItemInfo equals workbenchToApply and unlocks an achievement. RemoveWorkbenchRecipes takes
 * the same recipes back. Both refresh the synergy lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_UnlockNearCrafts : MonoBehaviour
{
    public ItemInfo[] moreCraftRecipesList;
    GardenItem thisGardenItem;
    public GardenItemInfo workbenchToApply;

    public Build_CheckNearSynergies build_CheckNearSynergies;
    


    void Start()
    {
        thisGardenItem = GetComponent<GardenItem>();
        // Replaces any inspector value with the component on this object.
        build_CheckNearSynergies = GetComponent<Build_CheckNearSynergies>();
    }


    void OnEnable()
    {
        UpdateWorkbenchRecipes();
    }
    public void UpdateWorkbenchRecipes()
    {
        StartCoroutine("_UpdateWorkbenchRecipes");
    }
    IEnumerator _UpdateWorkbenchRecipes()
    {
        // OnEnable runs before Start; waiting a frame lets Start assign build_CheckNearSynergies
        // before the search uses it.
        yield return null;

        //COLLIDERS
        Collider[] builds = Physics.OverlapSphere(transform.position, 2, LayerMask.GetMask("Build"));
        foreach (Collider hit in builds)
        {
            Build_Craft build_Craft = hit.GetComponent<Build_Craft>();
            //NOT NULL
            if (build_Craft != null)
            {
                if (build_Craft.gardenItem.gardenItemInfo == workbenchToApply)
                {
                    build_Craft.AddMoreRecipes(moreCraftRecipesList);
                    SteamIntegration.instance.UnlockAchievement("More crafts!", 71);
                }

                // Runs for every Build_Craft found, matching or not.
                build_CheckNearSynergies.UpdateLines_FromLoad();
            }
        }

    }


    public void RemoveWorkbenchRecipes()
    {
        //COLLIDERS
        Collider[] builds = Physics.OverlapSphere(transform.position, 2, LayerMask.GetMask("Build"));
        foreach (Collider hit in builds)
        {
            Build_Craft build_Craft = hit.GetComponent<Build_Craft>();
            //NOT NULL
            if (build_Craft != null)
            {
                if (build_Craft.gardenItem.gardenItemInfo == workbenchToApply)
                {
                    // Passes this build's own info so the workbench knows which source the recipes
                    // came from.
                    build_Craft.RemoveMoreRecipes(moreCraftRecipesList, thisGardenItem.gardenItemInfo);
                    build_CheckNearSynergies.UpdateLines_FromLoad();
                }
            }
        }

    }
}

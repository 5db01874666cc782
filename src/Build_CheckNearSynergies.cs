/*
 * Draws lines from this build to nearby Build-layer objects whose garden item info equals the
 * workbenchToApply of any Build_UnlockNearCrafts on this object. Lines are rebuilt whenever the
 * position differs from oldPos, checked every frame, and whenever the component is enabled. Each
 * rebuild destroys the previous line objects, then starts a coroutine that runs the physics query
 * one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_CheckNearSynergies : MonoBehaviour
{
    /// <summary>
    /// Cached in Start, or lazily in UpdateLines_FromLoad, because OnEnable runs before Start.
    /// </summary>
    Build_UnlockNearCrafts[] build_UnlockNearCrafts;

    List<LineRenderer> synergyLines = new List<LineRenderer>();
    public LineRenderer synergyLine;
    Vector3 oldPos;

    void Start()
    {
        build_UnlockNearCrafts = GetComponents<Build_UnlockNearCrafts>();

    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position != oldPos)
        {
            oldPos = transform.position;
            UpdateLines();
        }
    }

    private void OnEnable()
    {
        UpdateLines_FromLoad();
    }

    public void UpdateLines_FromLoad()
    {
        if (build_UnlockNearCrafts == null)
        {
            build_UnlockNearCrafts = GetComponents<Build_UnlockNearCrafts>();
        }
        UpdateLines();
    }

    public void UpdateLines()
    {
        //Destroy existing
        for (int i = 0; i < synergyLines.Count; i++)
        {
            if (synergyLines[i] != null)
            {
                Destroy(synergyLines[i].gameObject);
            }
        }
        StartCoroutine("_UpdateLines");
    }

    IEnumerator _UpdateLines()
    {
        // The query is deferred by one frame. The sphere search is repeated for every
        // Build_UnlockNearCrafts, so a neighbour matching several entries gets one line per
        // matching entry.
        yield return null;
        foreach (var item in build_UnlockNearCrafts)
        {
            // Uses a radius of 2 around this build; colliders on this same GameObject are skipped
            // below.
            var allCollidersNear = Physics.OverlapSphere(transform.position, 2f, LayerMask.GetMask("Build"));
            foreach (var col in allCollidersNear)
            {
                if (col.gameObject != gameObject)
                {
                    var gardenItemComp = col.GetComponent<GardenItem>();
                    if (gardenItemComp != null)
                    {
                        //Workbench
                        if (gardenItemComp.gardenItemInfo == item.workbenchToApply)
                        {
                            // Lines are parented to this build, and both endpoints are lifted 0.25
                            // units above the builds.
                            var line = Instantiate(synergyLine, transform);
                            line.gameObject.SetActive(true);
                            line.SetPosition(0, transform.position + new Vector3(0, 0.25f, 0));
                            line.SetPosition(1, gardenItemComp.transform.position + new Vector3(0, 0.25f, 0));
                            synergyLines.Add(line);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only disables the component, which stops the per-frame position check; lines already drawn
    /// remain.
    /// </summary>
    public void DisableLines()
    {
        this.enabled = false;
    }
}

/*
 * Works the other way round from the synergy check: draws lines from this crafting build to nearby
 * Build-layer objects whose Build_UnlockNearCrafts targets this build's own garden item info. It
 * redraws whenever the position changes, destroying old lines and deferring the physics query one
 * frame in a coroutine. DestroyLines removes the lines together with this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_CheckNearSynergiesCraft : MonoBehaviour
{
    List<LineRenderer> synergyLines = new List<LineRenderer>();
    public LineRenderer synergyLine;
    Vector3 oldPos;
    GardenItem gardenItem;

    // Start is called before the first frame update
    void Start()
    {
        // Start runs before the first Update, so _UpdateLines has the garden item ready. Because
        // oldPos starts at zero, any build away from the origin redraws on its first frame.
        gardenItem = GetComponent<GardenItem>();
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
        yield return null;
        var allCollidersNear = Physics.OverlapSphere(transform.position, 2f, LayerMask.GetMask("Build"));
        foreach (var col in allCollidersNear)
        {
            if (col.gameObject != gameObject)
            {
                var build_UnlockNearCrafts = col.GetComponents<Build_UnlockNearCrafts>();
                for (int i = 0; i < build_UnlockNearCrafts.Length; i++)
                {//Workbench
                    if (build_UnlockNearCrafts[i].workbenchToApply == gardenItem.gardenItemInfo)
                    {
                        var line = Instantiate(synergyLine, transform);
                        line.gameObject.SetActive(true);
                        line.SetPosition(0, transform.position + new Vector3(0, 0.25f, 0));
                        line.SetPosition(1, build_UnlockNearCrafts[i].transform.position + new Vector3(0, 0.25f, 0));
                        synergyLines.Add(line);
                        // Stops at the first matching component, so each neighbour gets at most
                        // one line even if several of its entries target this build.
                        break;
                    }
                }
            }
        }
    }

    public void DestroyLines()
    {
        for (int i = 0; i < synergyLines.Count; i++)
        {
            if (synergyLines[i] != null)
            {
                Destroy(synergyLines[i].gameObject);
            }
        }
        // Removing the component itself ends any further redraws from Update.
        Destroy(this);
    }
}

/*
 * Decides every frame whether a previewed structure may be placed. It puts four probes at the
 * bottom corners of the box collider and casts a ray down from each, looking for a solid surface
 * whose tag is allowed. It also checks that the box overlaps no more than one collider, that
 * nothing solid sits in the box moved by the ceiling offset, and, when needGround is set, that the
 * block below is marked oneTime. Any failed test sets canBePlaced to false on the GardenItem,
 * which then refreshes its preview. This component only ever clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardenItemColl : MonoBehaviour
{
    public GardenItem gardenItem;
    public BoxCollider coll;

    public LayerMask collsLayer;
    public LayerMask solidLayer;

    public List<GameObject> groundChecksList;

    public BaseDirection baseDirection;

    public bool needGround = true;
    public enum BaseDirection
    {
        Down,
        Side
    }

    private void Start()
    {
        GenerateGroundChecks();
    }

    #region GROUND
    void GenerateGroundChecks()
    {
        //0
        GameObject groundCheck0 = new GameObject();
        groundCheck0.transform.SetParent(transform);
        // Each probe sits 0.11 above the box's bottom face, at its x and z corners, ignoring
        // center.x and center.z. For size (2,1,4) with center y 0.5, the first probe is at (1,
        // 0.11, -2).
        groundCheck0.transform.localPosition = new Vector3(coll.size.x / 2, coll.center.y - (coll.size.y / 2) + 0.11f, -coll.size.z / 2);
        groundChecksList.Add(groundCheck0);
        //1
        GameObject groundCheck1 = new GameObject();
        groundCheck1.transform.SetParent(transform);
        groundCheck1.transform.localPosition = new Vector3(-coll.size.x / 2, coll.center.y - (coll.size.y / 2) + 0.11f, -coll.size.z / 2);
        groundChecksList.Add(groundCheck1);
        //2
        GameObject groundCheck2 = new GameObject();
        groundCheck2.transform.SetParent(transform);
        groundCheck2.transform.localPosition = new Vector3(-coll.size.x / 2, coll.center.y - (coll.size.y / 2) + 0.11f, coll.size.z / 2);
        groundChecksList.Add(groundCheck2);
        //3
        GameObject groundCheck3 = new GameObject();
        groundCheck3.transform.SetParent(transform);
        groundCheck3.transform.localPosition = new Vector3(coll.size.x / 2, coll.center.y - (coll.size.y / 2) + 0.11f, coll.size.z / 2);
        groundChecksList.Add(groundCheck3);
    }
    #endregion

    void Update()
    {
        int groundCheckInd = 0;
        for (int i = 0; i < groundChecksList.Count; i++)
        {
            Debug.DrawRay(groundChecksList[i].transform.position, Vector3.down * 1);
            RaycastHit hit;
            // Each ray is one unit long, and the break makes a probe count at most once even when
            // several tags match.
            if (Physics.Raycast(groundChecksList[i].transform.position, Vector3.down, out hit, 1f, solidLayer))
            {
                for (int j = 0; j < gardenItem.gardenItemInfo.groundTagsArray.Length; j++)
                {
                    if (hit.collider.CompareTag(gardenItem.gardenItemInfo.groundTagsArray[j]))
                    {
                        groundCheckInd++;
                        break;
                    }
                }
            }
        }

        // One overlapping collider is allowed. The box uses the parent's rotation, not this
        // object's own.
        bool isInEmptySpace = Physics.OverlapBox(transform.position, coll.size / 2, transform.parent.rotation, collsLayer).Length <= 1;
        // The box moved by detectCeilingOffset must touch nothing on the solid layer.
        bool isGroundAboveSpace = Physics.OverlapBox(transform.position + gardenItem.gardenItemInfo.detectCeilingOffset, coll.size / 2, transform.parent.rotation, solidLayer).Length == 0;

        bool isInGround = false;
        if (needGround)
        {
            // The ray starts one unit above and reaches 100 units down. Only the first collider
            // hit is checked for a Block marked oneTime.
            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), Vector3.down, out var groundHit, 100, solidLayer))
            {
                Block block = groundHit.collider.GetComponent<Block>();
                if (block != null && block.oneTime)
                    isInGround = true;
            }
        }
        else
        {
            isInGround = true;
        }

        // All four probes must have found allowed ground. A single failed test makes the structure
        // unplaceable for this frame.
        if (groundCheckInd != groundChecksList.Count || !isInEmptySpace || !isGroundAboveSpace || !isInGround)
        {
            gardenItem.canBePlaced = false;
        }

        gardenItem.UpdatePreviewState();
    }

    /// <summary>
    /// Returns true only when the item has no materials at all, whatever the inventory holds.
    /// </summary>
    private bool EnoughResources()
    {
        int resourcesList = gardenItem.gardenItemInfo.itemMaterialList.Length;
        if (0 != resourcesList)
            return false;
        else
            return true;
    }
}

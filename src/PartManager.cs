/*
 * Shows and hides a level section by sliding its part object between the local origin and
 * initialPosition, then hands off to the next section once the crystal is picked. SetupPart snaps
 * the part into place at start from partEnabled. After that, the enable and hide methods only set
 * targetPos and moveBlocks, and Update eases the position toward targetPos each frame. Hiding
 * deactivates the object after 2.5 seconds, and any later enable cancels that, so a section shown
 * again mid-slide stays visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartManager : MonoBehaviour
{
    public GameObject part;
    public PartManager nextPart;

    public bool partEnabled;

    public Transform crystalSpawnpoint;
    public Crystal crystalPrefab;

    public Crystal _crystal;

    public bool pickedCrystal;

    [HideInInspector]
    public Vector3 targetPos;

    public Vector3 initialPosition = new Vector3(0,-20,0);
    public float speed = 10;

    [HideInInspector]
    public bool moveBlocks;

    public Block[] blocksChildren;

    void Start()
    {
        SetupPart();
    }

    public void SetupPart()
    {
        // Disabled parts start at initialPosition with targetPos matching, so nothing moves until
        // a call sets moveBlocks.
        if(partEnabled == false)
        {
            part.transform.localPosition = initialPosition;
            targetPos = initialPosition;
        }
        else
        {
            part.transform.localPosition = Vector3.zero;
            targetPos = Vector3.zero;
        }

        part.SetActive(partEnabled);

        if(_crystal == null && pickedCrystal == false)
        {
            SpawnCrystal();
        }
        // Once the crystal has been picked, everything under the spawn point is destroyed so it
        // does not reappear on setup.
        if(pickedCrystal == true)
        {
            for (int i = 0; i < crystalSpawnpoint.childCount; i++)
            {
                Destroy(crystalSpawnpoint.GetChild(i).gameObject);
            }
        }
        
    }

    void SpawnCrystal()
    {
    }

    void Update()
    {
        if(moveBlocks == true)
        {
            // Lerping by deltaTime * speed covers a fixed share of the remaining distance each
            // frame, for example about 17% at 60 fps with speed 10.
            part.transform.localPosition = Vector3.Lerp(part.transform.localPosition, targetPos, Time.deltaTime * speed);

            if(part.transform.localPosition == targetPos)
            {
               moveBlocks = false; 
            }
        }
    }

    public void EnablePart()
    {
        pickedCrystal = true;

        if(nextPart != null)
        {
            nextPart.partEnabled = true;
            nextPart.targetPos = Vector3.zero;
            nextPart.moveBlocks = true;
            nextPart.CancelInvoke("HidePartGO");
            nextPart.part.SetActive(true);
        }

        StartCoroutine("DoSpotSound");
    }

    public void EnablePart_FromChangePath()
    {
        if (partEnabled == true)
        {
            targetPos = Vector3.zero;
            moveBlocks = true;
            CancelInvoke("HidePartGO");
            part.SetActive(true);
        }
    }

    public void HidePart()
    {
        moveBlocks = true;
        targetPos = initialPosition;
        Invoke("HidePartGO", 2.5f);
    }

    void HidePartGO()
    {
        part.SetActive(false);
    }

    IEnumerator DoSpotSound()
    {
        yield return new WaitForSeconds(1);
        if(nextPart != null)
        {
            if(nextPart._crystal != null)
            {
                nextPart._crystal.DoSpotSound();
            }
        }
    }
}

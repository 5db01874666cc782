/*
 * Keeps the list of floppy disk infos the player holds and mirrors its size as image objects under
 * a UI group. AddFloppyDisk appends to the list, then rebuilds the images.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    public static PlayerInventory instance;

    [Header("REFERENCES")]
    public Transform groupFloppyDisks;
    public GameObject floppyDiskImageGO;


    [Header("INFO")]
    public List<FloppyDiskInfo> floppyDiskInInv = new List<FloppyDiskInfo>();



    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }


    public void UpdateFloppyDiskImages()
    {
        for (int i = 0; i < groupFloppyDisks.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and every old child is removed.
            Destroy(groupFloppyDisks.GetChild(i).gameObject);
        }

        for (int i = 0; i < floppyDiskInInv.Count; i++)
        {
            // One identical image per entry, so three disks give three copies no matter which
            // disks they are.
            Instantiate(floppyDiskImageGO, groupFloppyDisks);
        }
    }

    public void AddFloppyDisk(FloppyDiskInfo _floppyDiskInfo)
    {
        floppyDiskInInv.Add(_floppyDiskInfo);
        UpdateFloppyDiskImages();
    }

}

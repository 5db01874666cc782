/*
 * Picking up plays a sound, adds this floppy disk to the inventory, clears the hint and removes
 * the object.
 */
using UnityEngine;

public class Interactable_PickupDisc : MonoBehaviour
{
    public FloppyDiskInfo floppyDiskInfo;

    void Start()
    {
        
    }

    public void TryPickup()
    {
        AudioManager2.instance.PlaySound("Item_Pickup");
        PlayerInventory.instance.AddFloppyDisk(floppyDiskInfo);
        PlayerInteract.instance.SetCrosshairHint("");
        Destroy(gameObject);
    }
}

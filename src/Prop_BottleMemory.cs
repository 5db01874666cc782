/*
 * Picks up a bottle note: spawns particles, plays two sounds, records the bottle, opens the notes
 * menu and adds the note to the inventory. It then clears the prop name info and destroys the
 * bottle last, after all these calls.
 */
using UnityEngine;

public class Prop_BottleMemory : MonoBehaviour
{
    public ItemInfo noteItemInfo;
    public GameObject pickupParticles;
    
    public void ReadNote()
    {
        Instantiate(pickupParticles, transform.position, Quaternion.identity);
        AudioManager2.instance.PlaySound("BottleMemory_Pickup");
        AudioManager2.instance.PlaySound("BottleMemory_Pickup2");

        BottlesManager.instance.AddBottleToInv(noteItemInfo.itemID);

        UI_NotesManager.instance.ToggleMenu(true, noteItemInfo);

        InteractManager.instance.ResetPropNameInfo();

        InventoryManager.instance.AddItemToInv(noteItemInfo, 1, true);

        Destroy(this.gameObject);
    }
}

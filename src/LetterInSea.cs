/*
 * Picks up a floating letter. It plays three positioned hit sounds and a pooled particle burst,
 * records the note with the bottles manager, adds the item to the inventory, checks the collection
 * achievement and then destroys the letter object.
 */
using TMPro;
using UnityEngine;

public class LetterInSea : MonoBehaviour
{
    public ItemInfo letterInfo;
    public void TakeLetter()
    {
        AudioManager2.instance.PlaySound_Local("Prop_Hit", this.transform.position, 5, 15);
        AudioManager2.instance.PlaySound_Local("Prop_Hit_Tree", this.transform.position, 5, 15);
        AudioManager2.instance.PlaySound_Local("Prop_Death", this.transform.position, 5, 15);
        MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", this.transform.position, Quaternion.identity);



        BottlesManager.instance.AddBottleToInv(letterInfo.itemID);
        InventoryManager.instance.AddItemToInv_Simple(letterInfo, 1, true);

        // This runs after AddBottleToInv, so the note just taken can count toward the 8 or more.
        if (BottlesManager.instance.notesAlreadyInInv.Count >= 8) { SteamIntegration.instance.UnlockAchievement("My journey", 44); }

        Destroy(this.gameObject);
    }
}

/*
 * Picking up plays a sound, raises the player's mental value, clears the crosshair hint and
 * destroys the pills.
 */
using FishNet.Connection;
using FishNet.Object.Synchronizing;
using UnityEngine;
using UnityEngine.Events;
using FishNet.Object;
public class Interactable_PickupPills : MonoBehaviour
{

    public void TryPickup()
    {
        AudioManager2.instance.PlaySound("Item_Pickup_Pills");
        PlayerMental.instance.AddMental();
        PlayerInteract.instance.SetCrosshairHint("");
        Destroy(gameObject);
    }

}

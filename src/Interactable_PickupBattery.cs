/*
 * Picks up a flashlight battery unless the flashlight is already full, in which case the pickup
 * stays in the world.
 */
using FishNet.Connection;
using FishNet.Object.Synchronizing;
using UnityEngine;
using UnityEngine.Events;
using FishNet.Object;

public class Interactable_PickupBattery : MonoBehaviour
{
    public void TryPickup()
    {
        if (Flashlight.instance.batteries >= Flashlight.instance.maxBatteries)
        {
            return;
        }

        Flashlight.instance.AddBattery();
        PlayerInteract.instance.SetCrosshairHint("");
        Destroy(gameObject);
    }

}

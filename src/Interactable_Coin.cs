/*
 * A coin that cannot be collected for 0.2 seconds after it appears. After that, the player's touch
 * adds a flashlight battery, destroys the coin's parent object and clears the crosshair hint.
 */
using UnityEngine;

public class Interactable_Coin : MonoBehaviour
{
    public int money = 1;
    private bool canPickUp;

    private void Start()
    {
        Invoke("CanPickUp", 0.2f);
    }

    void CanPickUp()
    {
        canPickUp = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!canPickUp) return;

        if (other.GetComponent<PlayerHealth>() != null)
        {
            Flashlight.instance.AddBattery();
            Destroy(transform.parent.gameObject);            

            PlayerInteract.instance.SetCrosshairHint("");
        }
    }

}

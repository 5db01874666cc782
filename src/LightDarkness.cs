/*
 * Each frame this casts a ray from the light toward the player, limited by range and hitLayers. A
 * first hit on layer 9 registers this light with PlayerMental. A blocked ray, or no hit within
 * range, unregisters it.
 */
using UnityEngine;
using Pathfinding;

public class LightDarkness : MonoBehaviour
{
    public float range = 8f;
    public LayerMask hitLayers;
    public bool playerIsInLight;
    PlayerMental playerMental;
    void Start()
    {
        playerMental = PlayerMental.instance;
    }

    void Update()
    {
        if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, range, hitLayers))
        {
            // Only a first hit on layer 9 counts. A nearer collider on another layer in hitLayers
            // shadows the player.
            if (hit.collider.gameObject.layer == 9)
            {
                playerMental.AddLight(this);
            }
            else
            {
                playerMental.RemoveLight(this);
            }
        }
        else
        {
            playerMental.RemoveLight(this);
        }

    }
}

/*
 * View trigger that PlayerMental toggles with the eyes. On entry, it checks line of sight to a
 * PlayerLookEnemy like PlayerSeeEnemies does, then reports a view sighting and turns the enemy's
 * view state on. On exit, it turns that state off.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSeeEnemyView : MonoBehaviour
{
    BoxCollider boxColl;
    public LayerMask hitLayers;

    public List<PlayerLookEnemy> playerLookEnemies = new List<PlayerLookEnemy>();

    void Start()
    {
        boxColl = GetComponent<BoxCollider>();
    }

    public void Toggle(bool _state)
    {
        // Switching the collider is how the closed-eye state stops new sightings from starting.
        boxColl.enabled = _state;
    }

    private void OnTriggerEnter(Collider other)
    {
        PlayerLookEnemy enemy = other.GetComponent<PlayerLookEnemy>();

        if(enemy != null)
        {
            RaycastHit hit;

            // The ray stops at the first collider on hitLayers within 15 units, so a wall in
            // between blocks the sighting.
            if(Physics.Raycast(transform.position, (enemy.transform.position - transform.position).normalized, out hit, 15, hitLayers))
            {
                // Only a first hit on layer 7 counts as seeing the enemy.
                if (hit.collider.gameObject.layer == 7)
                {
                    enemy.PlayerSawEnemyView();
                    enemy.ToggleStateView(true);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        PlayerLookEnemy enemy = other.GetComponent<PlayerLookEnemy>();

        if (enemy != null)
        {
            // The exit clears the view state whether or not the enemy is in line of sight.
            enemy.ToggleStateView(false);
        }
    }
}

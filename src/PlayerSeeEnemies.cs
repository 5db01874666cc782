/*
 * Box trigger, disabled in Start until Toggle enables it. When it touches a PlayerLookEnemy, it
 * casts a ray up to 15 units toward the enemy on hitLayers. It reports the sighting only if the
 * first thing hit is on layer 7, so a blocking object in between prevents it.
 */
using UnityEngine;

public class PlayerSeeEnemies : MonoBehaviour
{
    BoxCollider boxColl;
    public LayerMask hitLayers;


    void Start()
    {
        boxColl = GetComponent<BoxCollider>();
        Toggle(false);
    }

    public void Toggle(bool _state)
    {
        boxColl.enabled = _state;
    }

    private void OnTriggerEnter(Collider other)
    {
        PlayerLookEnemy enemy = other.GetComponent<PlayerLookEnemy>();

        if(enemy != null)
        {
            RaycastHit hit;

            if(Physics.Raycast(transform.position, (enemy.transform.position - transform.position).normalized, out hit, 15, hitLayers))
            {
                if (hit.collider.gameObject.layer == 7)
                {
                    enemy.PlayerSawEnemy();
                }
            }
        }
    }
}

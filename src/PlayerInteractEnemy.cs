/*
 * On each click, raycasts forward up to distanceToSee against interactableLayer and spawns hit
 * particles half a unit below the hit object.
 */
using TelviVel.FirstPersonController;
using UnityEngine;

public class PlayerInteractEnemy : MonoBehaviour
{
    public float distanceToSee;
    public LayerMask interactableLayer;
    public GameObject hitParticles;
    RaycastHit whatIHit;


    void Start()
    {

    }

    void Update()
    {
        if (CharacterInput.instance.GetKeyState_Down("Click"))
        {
            if (Physics.Raycast(transform.position, transform.forward, out whatIHit, distanceToSee, interactableLayer))
            {
                // Every collider on interactableLayer is expected to carry EnemyHealth.
                EnemyHealth enemy = whatIHit.collider.GetComponent<EnemyHealth>();
                Instantiate(hitParticles, enemy.transform.position + new Vector3(0, -0.5f, 0), Quaternion.identity);
            }
        }
    }
}

/*
 * Forwards trigger entries to inspector events. One event fires for colliders whose object has
 * Enemy_Modifiers, the other for PlayerStates.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnTriggerEvent : MonoBehaviour
{
    public UnityEvent onTriggerEnemyEvent;
    public UnityEvent onTriggerPlayerEvent;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Enemy_Modifiers>() != null)
        {
            onTriggerEnemyEvent.Invoke();
        }

        // The two checks are separate, so a collider with both components fires both events.
        // GetComponent looks only at the entering collider's own object.
        if (other.GetComponent<PlayerStates>() != null)
        {
            onTriggerPlayerEvent.Invoke();
        }
    }
}

/*
 * Invokes onExitZoneEvent whenever a Player-tagged collider leaves this trigger.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

public class ToggleButtonIfFall : MonoBehaviour
{
    public UnityEvent onExitZoneEvent;

    void Start()
    {
        
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            onExitZoneEvent.Invoke();
        }
    }
}

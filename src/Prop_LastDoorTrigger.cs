/*
 * Calls CrossedDoor on the linked door whenever a collider tagged Player enters this trigger.
 */
using UnityEngine;

public class Prop_LastDoorTrigger : MonoBehaviour
{
    public Prop_LastDoor lastDoor;

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            lastDoor.CrossedDoor();
        }
    }
}

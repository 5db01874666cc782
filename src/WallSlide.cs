/*
 * A trigger volume that registers itself with any FirstPersonController whose collider stays
 * inside it, on each physics step, and unregisters itself when that collider leaves.
 */
using UnityEngine;
using TelviVel.FirstPersonController;

public class WallSlide : MonoBehaviour
{
    private void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<FirstPersonController>() != null)
        {
            other.GetComponent<FirstPersonController>().AddWallSlide(this);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<FirstPersonController>() != null)
        {
            other.GetComponent<FirstPersonController>().RemoveWallSlide(this);
        }
    }
}

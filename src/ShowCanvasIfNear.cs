/*
 * Sets the Animator bool "Show" to true when a Player-tagged collider enters this trigger and to
 * false when it leaves.
 */
using UnityEngine;

public class ShowCanvasIfNear : MonoBehaviour
{
    public Animator anim;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            anim.SetBool("Show", true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            anim.SetBool("Show", false);
        }
    }
}

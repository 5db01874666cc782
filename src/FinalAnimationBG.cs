/*
 * Drives an animator's "On" bool to show or hide a background.
 */
using UnityEngine;

public class FinalAnimationBG : MonoBehaviour
{
    public Animator anim;

    public void State(bool _state)
    {
        anim.SetBool("On", _state);
    }
}

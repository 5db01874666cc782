/*
 * Jump-pad button. When the player enters its trigger, it replays the press animation from the
 * start and launches the player upward. It also records a stat, plays a sound and moves every
 * linked ToggleBlockState to its next state. ResetButtons returns them all to state 0.
 */
using UnityEngine;
using TelviVel.FirstPersonController;
using I2.Loc;

public class ToggleButton : MonoBehaviour
{
    Animator anim;

    public ToggleBlockState[] ToggleBlockStateList;

    public float force = 5f;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The Player-tagged collider must carry FirstPersonController.
            FirstPersonController firstPersonController = other.GetComponent<FirstPersonController>();

            anim.Play("JumpPad_Press", -1, 0f);

            // Vertical movement is set to force before TryToJump.
            firstPersonController.movement.y = force;
            firstPersonController.TryToJump();

            GameStats.instance.AddStats(8, 1);

            // SFX
            AudioManager2.instance.PlaySound("ToggleButton");

            // Toggle
            for (int i = 0; i < ToggleBlockStateList.Length; i++)
            {
                if (ToggleBlockStateList[i] != null)
                {
                    ToggleBlockStateList[i].Toggle();
                }
            }
        }
    }

    public void ResetButtons()
    {
        for (int i = 0; i < ToggleBlockStateList.Length; i++)
        {
            if (ToggleBlockStateList[i] != null)
            {
                ToggleBlockStateList[i].ResetState();
            }
        }
    }
}

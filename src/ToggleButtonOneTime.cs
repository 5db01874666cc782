/*
 * Single-use version of the jump-pad button. On the first player contact it spawns particles,
 * launches the player, moves the linked blocks to their next state, swaps in the off material and
 * destroys itself.
 */
using UnityEngine;
using TelviVel.FirstPersonController;
using I2.Loc;

public class ToggleButtonOneTime : MonoBehaviour
{
    Animator anim;

    public ToggleBlockState[] ToggleBlockStateList;

    public float force = 5f;

    // ONE TIME
    public Material buttonOffMat;
    public Renderer meshRenderer;

    public GameObject pressParticles;

    bool oneTime;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void OnTriggerEnter(Collider other)
    {
        // Destroy is deferred to the end of the frame, so this flag stops any further trigger
        // calls before then from pressing again.
        if (oneTime) return;

        if (other.CompareTag("Player"))
        {
            oneTime = true;

            Instantiate(pressParticles, transform.position, Quaternion.identity);

            FirstPersonController firstPersonController = other.GetComponent<FirstPersonController>();
            anim.Play("JumpPad_Press", -1, 0f);

            firstPersonController.movement.y = force;
            firstPersonController.TryToJump();

            GameStats.instance.AddStats(8, 1);

            // SFX
            AudioManager2.instance.PlaySound("ToggleButtonOneTime");

            
            // Toggle
            for (int i = 0; i < ToggleBlockStateList.Length; i++)
            {
                // Unlike ToggleButton, entries are not null-checked here.
                ToggleBlockStateList[i].Toggle();
            }

            // One time effect
            Material[] materialArray = meshRenderer.materials;
            // Renderer.materials returns a copy of the array, so it is edited and assigned back.
            materialArray[0] = buttonOffMat;
            meshRenderer.materials = materialArray;

            // Destroy
            Destroy(gameObject);
        }
    }
}

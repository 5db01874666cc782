/*
 * Runs a pipe with a one-shot red button. Until the button is pressed, the pipe turns each frame
 * to face the player across the ground plane. ButtonPress disables interaction, swaps the button
 * material and starts a three-second countdown. It also angers the "her" enemy and sends it to the
 * pipe. When the countdown ends, Update spawns one random disk and then stops running for good.
 */
using UnityEngine;

public class DiskPipe : MonoBehaviour
{
    private float currTime;
    private bool buttonPressed;

    public GameObject lightGO;

    public GameObject[] diskList;
    public Transform diskSpawnpoint;

    /// <summary>
    /// oneTimePress guards ButtonPress against repeat presses. oneTime stops Update entirely once
    /// the disk has spawned.
    /// </summary>
    private bool oneTimePress;
    private bool oneTime;

    public Transform pipeTransform;

    private Interactable interactable;

    public Animator anim;
    public Material buttonOffMat;
    public Renderer ButtonRenderer;

    public GameObject sfx_AlertGO;
    public AudioSource sfx_spawnDisk;
    public AudioSource sfx_buttonPressed;

    void Start()
    {
        interactable = GetComponent<Interactable>();
    }

    private void Update()
    {
        // After the spawn the pipe no longer turns toward the player, because the early return
        // also skips the rotation branch.
        if (oneTime) return;

        if (buttonPressed)
        {
            currTime -= Time.deltaTime;

            if(currTime <= 0f)
            {
                oneTime = true;

                // Random.Range with int arguments excludes the upper bound, so any entry of
                // diskList can be chosen. The disk is parented under the dungeon group.
                GameObject go = Instantiate(diskList[Random.Range(0, diskList.Length)], diskSpawnpoint.position, Quaternion.identity);
                go.transform.SetParent(DungeonGenerator.instance.dungeonGroup.transform);

                interactable.canClickInteract = false;
                interactable.canInteract = false;

                sfx_spawnDisk.Play();
            }
        }
        else
        {
            Vector3 direction = PlayerHealth.instance.transform.position - transform.position;
            // Zeroing y keeps the rotation on the horizontal plane, so the pipe never tilts toward
            // the player's height.
            direction.y = 0;

            // The turn is limited to 5 radians per second, so the pipe swings toward the player
            // instead of snapping.
            Vector3 newDirection = Vector3.RotateTowards(transform.forward, direction, Time.deltaTime * 5f, 0f);
            transform.rotation = Quaternion.LookRotation(newDirection);
        }
    }

    public void ButtonPress()
    {
        if (oneTimePress) return;
        oneTimePress = true;

        buttonPressed = true;
        currTime = 3f;

        lightGO.SetActive(false);
        anim.Play("RedButton_Pressed");

        interactable.canClickInteract = false;
        interactable.canInteract = false;

        PlayerInteract.instance.SetCrosshairHint("");

        sfx_buttonPressed.Play();
        sfx_AlertGO.SetActive(false);

        // Renderer.materials returns a copy of the array, so the copy is edited and assigned back.
        // Changing an element in place would not affect the renderer.
        Material[] materials = ButtonRenderer.materials;
        materials[0] = buttonOffMat;
        ButtonRenderer.materials = materials;

        if(DungeonGenerator.instance.herEnemyAI != null)
        {
            DungeonGenerator.instance.herEnemyAI.AddRage(5f);
            DungeonGenerator.instance.herEnemyAI.GoToDoorPos(transform.position + new Vector3(0, 0, 0));
        }
    }
}

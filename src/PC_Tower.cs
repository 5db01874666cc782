/*
 * Runs a tower that takes the floppy disks the player carries and adds them to the linked PC.
 * Holding the interaction calls TryLoadDisks(true), which runs a timer to maxLoad and mirrors its
 * progress in the crosshair fill and loadBar. On completion, the PlaceDisks coroutine adds each
 * inventory disk to the PC half a second apart and then empties the inventory. Completion also
 * adds rage to herEnemyAI and sound intensity 25 at the tower. Nothing happens once the PC is
 * done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PhysicsRPG;

public class PC_Tower : MonoBehaviour
{
    public float maxLoad = 3f;
    bool loadingDisks = false;
    float currLoad = 0f;
    public Image loadBar;
    public AudioSource sfx_EnterDisks;
    public AudioSource sfx_FinishEnterDisks;
    public PC pc;
    /// <summary>
    /// True while PlaceDisks runs; it blocks a new load and hides the hint until the coroutine
    /// finishes.
    /// </summary>
    bool placingDisks = false;

    Interactable interactable;

    void Start()
    {
        interactable = GetComponent<Interactable>();
    }

    void Update()
    {
        if (pc.pcIsDone)
            return;

        if(loadingDisks)
        {
            currLoad += Time.deltaTime;
            PlayerInteract.instance.SetCrosshairFill((currLoad / maxLoad));

            // With maxLoad 3, this fires after 3 s of continuous holding.
            if(currLoad >= maxLoad)
            {
                placingDisks = true;
                StartCoroutine(PlaceDisks());
                sfx_FinishEnterDisks.Play();

                // This resets currLoad, so the loadBar write below shows 0 in the same frame.
                TryLoadDisks(false);
                PlayerInteract.instance.SetCrosshairFill(0f);
                PlayerInteract.instance.SetCrosshairHint("");

                if(DungeonGenerator.instance.herEnemyAI != null)
                {
                    DungeonGenerator.instance.herEnemyAI.AddRage(5f);
                }
                PlayerMental.instance.AddSoundIntensity(this.transform.position, 25f);
            }

            loadBar.fillAmount = (currLoad / maxLoad);
        }
    }

    IEnumerator PlaceDisks()
    {
        yield return new WaitForSeconds(.5f);
        // The count is read once, and the list is cleared only after every disk has been handed to
        // the PC.
        int quantity = PlayerInventory.instance.floppyDiskInInv.Count;
        for (int i = 0; i < quantity; i++)
        {
            sfx_EnterDisks.Play();
            pc.AddDisk(PlayerInventory.instance.floppyDiskInInv[i], i);
            yield return new WaitForSeconds(.5f);
        }
        PlayerInventory.instance.floppyDiskInInv.Clear();
        PlayerInventory.instance.UpdateFloppyDiskImages();
        placingDisks = false;
    }

    /// <summary>
    /// Starting needs at least one carried disk and no placement running; cancelling always resets
    /// progress, camera and movement.
    /// </summary>
    public void TryLoadDisks(bool _state)
    {
        if (pc.pcIsDone)
            return;

        if (_state)
        {
            //start loading process
            if (PlayerInventory.instance.floppyDiskInInv.Count >= 1 && !placingDisks)
            {
                loadingDisks = true;
                PlayerInteract.instance.SetCameraZoom(.8f, 5f);
                PlayerMovement.instance.inActivity = true;
            }
            return;
        }

        //cancel loading
        currLoad = 0f;
        loadingDisks = false;
        PlayerInteract.instance.SetCrosshairFill(0f);
        PlayerInteract.instance.SetCameraZoom(1f, 10f);
        PlayerMovement.instance.inActivity = false;
    }

    /// <summary>
    /// Uses the same condition as starting a load, so the hint appears only when a load could
    /// begin.
    /// </summary>
    public void SetHint()
    {
        if (PlayerInventory.instance.floppyDiskInInv.Count >= 1 && !placingDisks)
        {
            PlayerInteract.instance.SetCrosshairHint(interactable.interactHint);
        }
        else
        {
            PlayerInteract.instance.SetCrosshairHint("");
        }
    }

    public void ResetCrosshairHint()
    {
        PlayerInteract.instance.SetCrosshairHint("");
    }
}

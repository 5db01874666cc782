/*
 * Runs a timed print job and lets a nearby player enter or leave a close-up view of the printer.
 * Each frame, an overlap sphere on the Player layer sets palyerIsIn. SendToPrint stores a
 * Printer_Tab and restarts the loading timer. When currLoading reaches maxLoading, Update
 * completes the tab, clears it, pays 10 wage money and stops the repeating sound pulse.
 */
using UnityEngine;

public class Printer : MonoBehaviour
{
    public float detectRange = 0.5f;
    public AudioSource sfx_Loading;
    public AudioSource sfx_Completed;
    public AudioSource sfx_StartTask;
    [Space]
    bool inPC;
    public Transform detectPlayerPoint;
    public bool palyerIsIn;
    public float maxLoading = 20f;
    float currLoading;
    [HideInInspector]
    public bool pcIsDone;
    [HideInInspector]
    public Printer_Tab printer_Tab;
    Interactable interactable;

    void Start()
    {
        interactable = GetComponent<Interactable>();
        sfx_Loading.mute = true;
    }

    void Update()
    {
        // Any Player-layer collider within detectRange of detectPlayerPoint counts as the player
        // being present.
        if (Physics.OverlapSphere(detectPlayerPoint.position, detectRange, LayerMask.GetMask("Player")).Length >= 1)
        {
            palyerIsIn = true;
        }
        else
        {
            palyerIsIn = false;
        }

        // A non-null printer_Tab marks a job in progress. Clearing it on completion stops the
        // timer and lets Printer_Tab send a new job.
        if (printer_Tab != null)
        {
            currLoading += Time.deltaTime;
            if (currLoading >= maxLoading)
            {
                printer_Tab.TaskDone();
                printer_Tab = null;
                sfx_Loading.mute = true;
                sfx_Completed.Play();
                HouseManager.instance.AddWageMoney(10);
                CancelInvoke("DoGlobalSound");
            }
        }
    }

    public void ToggleState()
    {
        // Entering the view needs the player nearby, but leaving it works from anywhere once
        // inside.
        if (inPC || palyerIsIn)
        {
            inPC = !inPC;

            if (inPC)
            {
                PlayerInteract.instance.SetCameraZoom(0.35f, 5f);
                PlayerMovement.instance.inActivity = true;
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                PlayerInteract.instance.SetCrosshairHint("");
            }
            else
            {
                PlayerInteract.instance.SetCameraZoom(1f, 10f);
                PlayerMovement.instance.inActivity = false;
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
                PlayerInteract.instance.SetCrosshairHint(interactable.interactHint);
                PlayerMovement.instance.cc.enabled = true;
                PlayerMovement.instance.enabled = true;
            }
        }
    }

    public void SendToPrint(Printer_Tab _printer_Tab)
    {
        printer_Tab = _printer_Tab;
        sfx_Loading.mute = false;
        // While printing, a sound intensity of 100 is reported at the printer every 2 seconds,
        // starting after 1 second.
        InvokeRepeating("DoGlobalSound", 1, 2);
        sfx_StartTask.Play();
        currLoading = 0;
    }

    void DoGlobalSound()
    {
        PlayerMental.instance.AddSoundIntensity(transform.position, 100);
    }
}

/*
 * Runs a computer station that the player boots by loading floppy disks into it. Each frame it
 * checks whether the player is within detectRange of detectPlayerPoint and sets the alert ambience
 * volume. While loading is on, or perk 6 is set, it advances a timer toward maxLoading. When the
 * timer finishes, it shows the done tab, pays wages for each loaded disk and hides the green
 * enemy. ToggleState() enters and leaves the screen view, and leaving pauses loading through
 * TryLoading(false), which also stops the green enemy and the repeating global sound.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using PhysicsRPG;

public class PC : MonoBehaviour
{
    [Header("STATS")]
    public List<UI_FloppyDisk> FD_UnusedButtonList = new List<UI_FloppyDisk>();
    /// <summary>
    /// The count of this list sets the completion wage, 5 per disk.
    /// </summary>
    public List<UI_FloppyDisk> FD_LoadedButtonList = new List<UI_FloppyDisk>();
    public int previewProgress = 0;

    [Header("UI REFERENCES")]
    public UI_FloppyDisk floppyDiskButtonPrefab;
    public GameObject canvasGO;
    public GameObject pcLightGO;
    public Transform groupUnused;
    public Transform groupLoaded;
    public TextMeshProUGUI FD_NameText;
    public TextMeshProUGUI FD_traitGoodText;
    public TextMeshProUGUI FD_traitBadText;
    public Image previewProgressBar;
    public Image progressBar;
    public TextMeshProUGUI previewProgressText;
    public TextMeshProUGUI progressText;
    public Button installButton;
    public GameObject tabGroup_Disks;
    public GameObject tabGroup_Loading;
    public GameObject tabGroup_Done;
    public AudioSource sfx_Loading;
    public AudioSource sfx_Completed;
    public AmbienceSound sfx_Alert;
    public EnemyAI_Green enemyAI_GreenPrefab;
    public EnemyAI_Green enemyAI_Green;

    public float detectRange = 0.5f;
    /// <summary>
    /// Overwritten in Start from the dungeon level and perk 18, so the inspector value only matters
    /// before Start.
    /// </summary>
    public float maxLoading = 20f;
    bool hasEnergy = true;

    [Space]
    bool inPC = false;
    public Transform detectPlayerPoint;
    /// <summary>
    /// Rewritten every frame by the overlap check; ToggleState() refuses to enter the PC unless it
    /// is true.
    /// </summary>
    public bool palyerIsIn;

    [HideInInspector]
    public bool isLoading;
    /// <summary>
    /// Seconds of loading done so far; pausing does not reset it, so progress resumes where it
    /// stopped.
    /// </summary>
    float currLoading;
    [HideInInspector]
    public bool pcIsDone;

    Interactable interactable;

    void Start()
    {
        interactable = GetComponent<Interactable>();

        //instantiate green
        if (DungeonGenerator.instance.dungeonLevels[DungeonGenerator.instance.currLevel].spawnGreen)
        {
            // Spawns half a unit above the PC and parents it to the dungeon group, only on levels
            // flagged spawnGreen.
            EnemyAI_Green _enemyAI_Green = Instantiate(enemyAI_GreenPrefab, this.transform.position + new Vector3(0, .5f, 0), Quaternion.identity);
            enemyAI_Green = _enemyAI_Green;
            _enemyAI_Green.gameObject.transform.SetParent(DungeonGenerator.instance.dungeonGroup.transform);
        }

        //calculate max loading
        maxLoading = 20f + 10f * DungeonGenerator.instance.currLevel - 5 * DungeonEvolver.instance.GetPerk_Int(18);
        maxLoading = Mathf.Clamp(maxLoading, 10f, 180f);

        //reset preview disk
        previewProgressBar.fillAmount = 0;
        ClearPreviewDisk();

        //reset install button
        installButton.interactable = false;

        //reset tabs
        tabGroup_Disks.SetActive(true);
        tabGroup_Loading.SetActive(false);
        // The loading sound is muted rather than stopped, so TryLoading only toggles mute to start
        // and pause it.
        sfx_Loading.mute = true;
    }

    void Update()
    {
        if (pcIsDone)
            return;

        //detect player
        if (Physics.OverlapSphere(detectPlayerPoint.position, detectRange, LayerMask.GetMask("Player")).Length >= 1)
        {
            palyerIsIn = true;
            // The alert ambience gets 0 while the player is in range and 0.5 while away.
            sfx_Alert.ChangeAudioVolume(0f, 1f);
        }
        else
        {
            palyerIsIn = false;
            sfx_Alert.ChangeAudioVolume(0.5f, 1f);
        }

        // Perk 6 lets the timer run even when TryLoading has not started it.
        if(isLoading || DungeonEvolver.instance.GetPerk_Bool(6))
        {
            currLoading += Time.deltaTime;
            // This branch runs once, because setting pcIsDone makes the next Update return early.
            if (currLoading >= maxLoading)
            {
                pcIsDone = true;
                tabGroup_Loading.SetActive(false);
                tabGroup_Done.SetActive(true);
                sfx_Loading.Stop();
                sfx_Completed.Play();
                // Stops the two-second sound pulse that TryLoading(true) began.
                CancelInvoke("DoGlobalSound");

                // For example, 3 loaded disks pay 5 * 3 = 15.
                HouseManager.instance.AddWageMoney(5 * FD_LoadedButtonList.Count);
                if(enemyAI_Green != null)
                    enemyAI_Green.Hide();
            }

            // For example, 10 s done of 40 s gives a fill of 0.25 and the text "25%".
            progressBar.fillAmount = (currLoading / maxLoading);
            progressText.text = ((currLoading / maxLoading * 100f).ToString("F0")) + "%";
        }
    }

    public void ToggleState()
    {
        // Leaving is always allowed, but entering needs the player inside the detection sphere.
        if (inPC == false && palyerIsIn == false)
            return;

        inPC = !inPC;
        if (inPC)
        {
            //in pc
            PlayerInteract.instance.SetCameraZoom(.35f, 5f);
            PlayerMovement.instance.inActivity = true;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            PlayerInteract.instance.SetCrosshairHint("");
        }
        else
        {
            //out of pc
            PlayerInteract.instance.SetCameraZoom(1f, 10f);
            PlayerMovement.instance.inActivity = false;
            // Leaving the screen pauses any loading in progress.
            TryLoading(false);
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            PlayerInteract.instance.SetCrosshairHint(interactable.interactHint);

            //unblock player
            PlayerMovement.instance.cc.enabled = true;
            PlayerMovement.instance.enabled = true;
        }
    }

    /// <summary>
    /// The index is the disk's position at insertion; UpdateDisksIndex later renumbers it to match
    /// the list.
    /// </summary>
    public void AddDisk(FloppyDiskInfo _floppyDiskInfo, int _index)
    {
        //add to unused disks list
        UI_FloppyDisk FD = Instantiate(floppyDiskButtonPrefab, groupUnused);
        FD.SetupDisk(_floppyDiskInfo, _index, this);
        FD_UnusedButtonList.Add(FD);
    }

    public void PreviewDisk(UI_FloppyDisk _floppyDisk)
    {
        // For example, a disk named "X" with usage 40 shows "X (40%)".
        FD_NameText.text = _floppyDisk.diskName + " (" + _floppyDisk.usage + "%)";
        FD_traitGoodText.text = _floppyDisk.perkGood.perkDescription;
        FD_traitBadText.text = _floppyDisk.perkBad.perkDescription;
    }

    public void ClearPreviewDisk()
    {
        FD_NameText.text = string.Empty;
        FD_traitGoodText.text = string.Empty;
        FD_traitBadText.text = string.Empty;
    }

    /// <summary>
    /// Only swaps tabs; the timer starts when TryLoading(true) is called.
    /// </summary>
    public void InstallButton()
    {
        AudioManager2.instance.PlaySound("UI_PC_Install");

        tabGroup_Disks.SetActive(false);
        tabGroup_Loading.SetActive(true);
    }

    /// <summary>
    /// True starts loading; false pauses it without touching currLoading.
    /// </summary>
    public void TryLoading(bool _state)
    {
        if(_state)
        {
            //start loading
            isLoading = true;
            sfx_Loading.mute = false;
            //set green target
            if (enemyAI_Green != null)
                enemyAI_Green.MoveTowardsPlayer();
            //do global sound
            InvokeRepeating("DoGlobalSound", 1, 2);
            return;
        }

        //pause loading
        isLoading = false;
        sfx_Loading.mute = true;
        if (enemyAI_Green != null)
            enemyAI_Green.Stops();

        CancelInvoke("DoGlobalSound");
    }

    /// <summary>
    /// This overload switches the PC's power, not the player's view. Without power, the screen and
    /// light turn off and the green enemy is hidden; with power, the green enemy's object is
    /// reactivated.
    /// </summary>
    public void ToggleState(bool _state)
    {
        //toggle state
        hasEnergy = _state;
        canvasGO.SetActive(_state);
        pcLightGO.SetActive(_state);
        if (_state == false)
        {
            //if there's no energy
            if (enemyAI_Green != null)
            {
                enemyAI_Green.Hide();
                return;
            }
        }
        else if (enemyAI_Green != null)
            //if it has energy
            enemyAI_Green.gameObject.SetActive(true);
    }

    /// <summary>
    /// Makes each button's index equal its position in its own list; after removing the middle of
    /// three unused disks, the last one becomes 1.
    /// </summary>
    public void UpdateDisksIndex()
    {
        for (int i = 0; i < FD_UnusedButtonList.Count; i++)
        {
            FD_UnusedButtonList[i].index = i;
        }
        for (int i = 0; i < FD_LoadedButtonList.Count; i++)
        {
            FD_LoadedButtonList[i].index = i;
        }
    }

    /// <summary>
    /// Adds sound intensity 30 at the PC's position, called every 2 s while loading.
    /// </summary>
    void DoGlobalSound()
    {
        PlayerMental.instance.AddSoundIntensity(this.transform.position, 30f);
    }
}

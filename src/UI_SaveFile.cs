/*
 * Drives the large save-slot panel of the main menu. SetSaveSlot binds the panel to one
 * UI_MiniSaveSlot, reads that slot's ES3 file for date, play time, progress and credits, and shows
 * either the new-game widgets or the load widgets depending on whether the mini slot shows an
 * icon. The panel blanks through State.Off, and Update fades it back in once a short coroutine
 * sets State.On. Copy and delete work on the numbered save files in Application.persistentDataPath
 * and update the mini slots through MainMenuManager. A left click latches, shows the loading
 * screen, stores the slot choice in LoadDataToGame after a delay and then loads Scene_Game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.IO;
using System.Diagnostics;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class UI_SaveFile : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// The mini slot whose save is shown. DeleteThisSlot sets it to null, after which copy and
    /// delete requests play a cancel sound and clicks do nothing.
    /// </summary>
    public UI_MiniSaveSlot currMiniSaveSlot;

    [Space(10)]
    public GameObject newGameGroupGO;
    public GameObject loadGroupGO;

    public TextMeshProUGUI dateText;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI progressText;
    public TextMeshProUGUI moneyText;

    public GameObject duplicateGO;
    public GameObject deleteFileGO;

    public CanvasGroup canvasGroup;

    public float animationSpeed = 30f;

    public ParticleSystem hoverParticles;

    public Sprite noIconForSlotSprite;

    private float timeToDelete;

    public bool loadDelete;

    private bool canClickInSlot = false;

    /// <summary>
    /// Latch set by the first left click that starts a load. Nothing in this class clears it, so
    /// any later click is ignored.
    /// </summary>
    bool oneTime;

    public Image slotShadowImage;

    /// <summary>
    /// Must be set true from outside this class before clicks, copy or delete do anything. All
    /// three return early while it is false.
    /// </summary>
    [HideInInspector]
    public bool startingDelay;

    public enum State
    {
        Off,
        On
    }
    public State slotState;

    // Update is called once per frame
    void Update()
    {
        // Off snaps the shadow and the group to invisible. On eases them with Lerp at a rate of
        // deltaTime*2, so at 60 fps each frame closes about 3.3% of the remaining gap. This uses
        // scaled time, so a timeScale of 0 halts the fade.
        switch (slotState)
        {
            case State.Off:
                slotShadowImage.color = Color.clear;
                canvasGroup.alpha = 0;
                break;
            case State.On:
                slotShadowImage.color = Color.Lerp(slotShadowImage.color, Color.white, Time.deltaTime * 2);
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1, Time.deltaTime * 2);
                break;
            default:
                break;
        }
    }

    public void ResetSlot()
    {
        newGameGroupGO.SetActive(false);
        loadGroupGO.SetActive(false);
        duplicateGO.SetActive(false);
        deleteFileGO.SetActive(false);
    }

    public void SetSaveSlot(UI_MiniSaveSlot _miniSaveSlot)
    {
        // Hides the panel at once so the refill below is not seen. _SetSaveSlot turns it back On
        // 0.2 s later.
        slotState = State.Off;

        // Lets the previously bound mini slot drop its selected look before the reference is
        // replaced.
        if (currMiniSaveSlot != null) currMiniSaveSlot.DeselectFromMainSaveSlot();

        currMiniSaveSlot = _miniSaveSlot;

        // The only test for whether a save exists is whether the mini slot's icon is active.
        if (currMiniSaveSlot.slotIconImage.gameObject.activeSelf) //Got saveFile
        {
            slotShadowImage.enabled = true;

            newGameGroupGO.SetActive(false);
            loadGroupGO.SetActive(true);
            duplicateGO.SetActive(true);
            deleteFileGO.SetActive(true);

            //Get Game Info From ES3 and fill the UI

            ES3File saveFile_ES3 = new ES3File("SaveFile" + (currMiniSaveSlot.slotIndex + 1).ToString() + ".es3");

            // The file name is one-based, so slotIndex 0 reads SaveFile1.es3. A missing key
            // returns the given default ('-', 0 or 0) instead of failing.
            dateText.text = saveFile_ES3.Load<string>("GameLastPlayDate", "-");

            float timePlayed = saveFile_ES3.Load<float>("GameStats.instance.timeInIsland", 0f);
            timeText.text = MainMenuManager.instance.GetTimeFromLoad(timePlayed);

            progressText.text = MainMenuManager.instance.GetStatsPercentageFromLoad(saveFile_ES3);

            int credits = saveFile_ES3.Load<int>("PlayerGarden.instance.credits", 0);

            moneyText.text = PolyLabs.ShortScale.ParseInt(credits, 3, 10000, true);

        }
        else //Don't Got saveFile
        {
            dateText.text = ""; //Reset Data to be ready to display it right
            slotShadowImage.enabled = false;

            newGameGroupGO.SetActive(true);
            loadGroupGO.SetActive(false);
            duplicateGO.SetActive(false);
            deleteFileGO.SetActive(false);
        }


        // The coroutine is started by its name, so renaming _SetSaveSlot would silently stop the
        // fade-in. Rapid calls each start their own coroutine, and each one just sets On after its
        // wait.
        StartCoroutine("_SetSaveSlot");
    }

    IEnumerator _SetSaveSlot()
    {
        yield return new WaitForSeconds(.2f);

        slotState = State.On;
    }

    #region Save File Functions

    public void Action_MakeCopy()
    {
        // Copy does nothing until startingDelay has been set true.
        if (!startingDelay) return;

        if (currMiniSaveSlot != null)
        {
            int availableIndex = -1;

            // Takes the first mini slot without an icon, in array order, as the copy target.
            for (int i = 0; i < MainMenuManager.instance.miniSaveSlots.Length; i++)
            {
                if (!MainMenuManager.instance.miniSaveSlots[i].slotIconImage.gameObject.activeSelf)
                {
                    availableIndex = MainMenuManager.instance.miniSaveSlots[i].slotIndex;
                    break;
                }
            }

            // If a free slot exists, the save is copied into it. Otherwise a timestamped backup is
            // written beside the original.
            if (availableIndex != -1)
            {
                string sourcePath = Path.Combine(Application.persistentDataPath, "SaveFile" + (currMiniSaveSlot.slotIndex + 1).ToString() + ".es3");
                string destinationPath = Path.Combine(Application.persistentDataPath, "SaveFile" + (availableIndex + 1).ToString() + ".es3");

                ES3.CopyFile(sourcePath, destinationPath);

                MainMenuManager.instance.DuplicateSlotImage(currMiniSaveSlot.slotIndex, availableIndex);

                Sprite sprite = null;

                ES3File mySlot_ES3 = new ES3File("SaveFile" + (availableIndex + 1).ToString() + ".es3");

                // The icon is loaded only when the copied save holds the DayNightCycle time key.
                // Otherwise SetGameInfo receives a null sprite.
                if (mySlot_ES3.KeyExists("DayNightCycle.instance.time"))
                {
                    sprite = MainMenuManager.instance.LoadSprite(Path.Combine(Application.persistentDataPath + "/Screenshots/SaveIcon" + (availableIndex + 1).ToString() + ".jpg"));
                }

                // Indexes miniSaveSlots by slotIndex, so this relies on each slot's slotIndex
                // matching its position in the array.
                MainMenuManager.instance.miniSaveSlots[availableIndex].SetGameInfo(true, sprite);
            }
            else
            {
                string sourcePath = Path.Combine(Application.persistentDataPath, "SaveFile" + (currMiniSaveSlot.slotIndex + 1).ToString() + ".es3");

                System.DateTime myDateTime = System.DateTime.Now;
                string dateString = myDateTime.ToString("yyyy_MM_dd HH_mm_ss");

                // Builds a name of the form 'SaveFile2 - yyyy_MM_dd HH_mm_ss.es3' from the current
                // local time, so each backup records the moment it was made.
                string destinationPath = Path.Combine(Application.persistentDataPath, "SaveFile" + (currMiniSaveSlot.slotIndex + 1).ToString() + " - " + dateString + ".es3");

                ES3.CopyFile(sourcePath, destinationPath);

                // Asks the operating system to open the save folder so the backup can be found.
                Process.Start(Application.persistentDataPath);
            }

            
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            return;
        }



    }

    public void Action_ToggleDeleteAlert()
    {
        if (!startingDelay)
            return;

        if (currMiniSaveSlot != null)
        {
            // The files themselves are removed in DeleteThisSlot, not here.
            MainMenuManager.instance.ToggleDeleteAlert_On();
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            return;
        }

    }



    IEnumerator StartGameDelay()
    {
        // Waits 0.3 s after the click, then writes the static LoadDataToGame fields. Being static,
        // they keep their values across the scene change.
        yield return new WaitForSeconds(.3f);

        LoadDataToGame.loadData = !currMiniSaveSlot.slotIconImage.gameObject.activeSelf;
        LoadDataToGame.saveSlotIndex = currMiniSaveSlot.slotIndex;

        // Uses LevelManager's loader when one exists, and otherwise loads the scene directly
        // through SceneManager.
        if (LevelManager.instance != null)
            LevelManager.instance.LoadScene("Scene_Game");
        else
            SceneManager.LoadScene("Scene_Game");
    }

    public void DeleteThisSlot()
    {
        AudioManager2.instance.PlaySound("DeleteSlot");

        // Needs currMiniSaveSlot to be set. File.Delete does not throw when a file is already
        // absent, so a slot without a screenshot still deletes cleanly.
        File.Delete(Path.Combine(Application.persistentDataPath, "SaveFile" + (currMiniSaveSlot.slotIndex + 1).ToString() + ".es3"));
        File.Delete(Path.Combine(Application.persistentDataPath + "/Screenshots/SaveIcon" + (currMiniSaveSlot.slotIndex + 1).ToString() + ".jpg"));
        currMiniSaveSlot.DeleteMiniSaveFile();
        // Clearing the reference sends later copy and delete requests into their null branches and
        // makes clicks do nothing.
        currMiniSaveSlot = null;

        // Nothing here turns the panel back On, so it stays invisible until the next SetSaveSlot.
        slotState = State.Off;

        slotShadowImage.enabled = false;

        newGameGroupGO.SetActive(true);
        loadGroupGO.SetActive(false);
        duplicateGO.SetActive(false);
        deleteFileGO.SetActive(false);
    }



    #endregion

    public void UpdateLoadInfo(string _time, string _progress, int _money, Sprite _screenshotIcon)
    {
        // Refreshes the time, progress and money texts only. The date text is left untouched.
        timeText.text = _time;
        progressText.text = _progress;
        moneyText.text = PolyLabs.ShortScale.ParseInt(_money, 3, 10000, true);
    }

    #region Click In Slot

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!startingDelay)
            return;

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // The oneTime latch stops a second click from starting another load.
            if (oneTime) return;

            if (currMiniSaveSlot != null)
            {
                oneTime = true;
                AudioManager2.instance.PlaySound("ClickButtonLoadGame");
                LoadingScreenBG.instance.State(true);

                // Sets the general canvas to sorting order 3000 so it draws over canvases with a
                // lower order during the delay.
                MainMenuManager.instance.generalCanvas.sortingOrder = 3000;

                StartCoroutine("StartGameDelay");
            }

        }
    }
    #endregion

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover sound and particles play only when a slot is bound.
        if (currMiniSaveSlot != null)
        {
            AudioManager2.instance.PlaySound("SaveSlot_MainSlot");
            hoverParticles.Play();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Stops the particles started on enter if they are still running.
        if (hoverParticles.isPlaying)
            hoverParticles.Stop();
    }
}

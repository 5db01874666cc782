/*
 * Records a GIF of the game view when the Record Gif key is pressed, then saves and files it.
 * Update starts a recording through DoRecord and counts unscaled time until the duration read from
 * PauseUI passes. It then stops and saves through the gif manager, whose callbacks report encode
 * progress on progressText and receive the saved path. The saved file is moved into a subfolder
 * beside its first location, and that folder is either opened or its path is shown briefly.
 */
using System;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using TMPro;

public class RecordGif : MonoBehaviour
{
    public static RecordGif instance;
    private ProGifManager gifMgr;

    public Camera cam;

    private bool recordGif;
    private float _timeToRecord;

    public TextMeshProUGUI progressText;

    public bool deleteOriginGif;

    void Awake()
    {instance = this;}

    // Start is called before the first frame update
    void Start()
    {
        gifMgr = ProGifManager.Instance;
    }

    public void DoRecord()
    {
        // The duration is read at each start, so a changed setting applies to the next recording.
        gifDuration = PauseUI.instance.save_GifDuration;

        progressText.gameObject.SetActive(false);

        recordGif = true;
        _timeToRecord = 0f;

        // The file name carries the local date and time with unpadded parts; for example, 9:05:03
        // becomes 9-5-3.
        gifName = "Outpath Gif - " + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString() + " - " + DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString();

        int width = Mathf.RoundToInt(Screen.width);
        int height = Mathf.RoundToInt(Screen.height);

        gifMgr.SetRecordSettings(false, width, height, 5f, 21, 0, 20);
        // Records from the assigned camera, or from Camera.main when none is set.
        gifMgr.StartRecord(
            cam != null ? cam : Camera.main,
            (float progress) => UnityEngine.Debug.Log("[SimpleStartDemo] On record progress: " + progress),
            () => UnityEngine.Debug.Log("[SimpleStartDemo] On recorder buffer max."),
            true
        );
    }

    float gifDuration;
    string gifName;

    void Update()
    {
        if (CharacterInput.instance.GetKeyState_Down("Record Gif"))
        {
            // The key is ignored while inMenu is 15 or while a recording is already running.
            if(PlayerGarden.instance.inMenu == 15)
            {return;}

            if (recordGif)
            {return;}

            AudioManager2.instance.PlaySound("RecordGif_Start");

            DoRecord();
        }

        if (recordGif)
        {
            // Unscaled time keeps the recording length in real seconds even when the game's time
            // scale changes or is zero.
            _timeToRecord += Time.unscaledDeltaTime;
            if(_timeToRecord >= gifDuration)
            {
                recordGif = false;

                progressText.gameObject.SetActive(true);

                string text_MakingGif = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Making Gif", "Making Gif");
                progressText.text = text_MakingGif + " : 0%";

                gifMgr.StopAndSaveRecord(
                () => UnityEngine.Debug.Log("[SimpleStartDemo] On pre-processing done."),
                (int id, float progress) =>
                {
                    if (progress < 1)
                    {
                        string text_Recording = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Making Gif", "Making Gif");
                        progressText.text = text_Recording + " : " + Mathf.CeilToInt(progress * 100).ToString() + "%";
                    }
                    else
                    {
                        string text_Recording = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/The gif file has been created!", "The gif file has been created!");
                        progressText.text = text_Recording;

                        AudioManager2.instance.PlaySound("RecordGif_Stop");

                        Invoke("HideText", 4f);
                    }
                },
                (int id, string path) =>
                {
                    gifMgr.Clear();

                    UnityEngine.Debug.Log("[SimpleStartDemo] On saved, origin save path: " + path);
                    // The target is a subfolder next to the path the manager saved to, keeping the
                    // same file name.
                    string __directory = Path.Combine(Path.GetDirectoryName(path), "Outpath Gifs");
                    string ___savePath = Path.Combine(__directory, Path.GetFileName(path));

                    FilePathName.Instance.MoveFile(path, ___savePath, true);

                    if (PauseUI.instance.save_GifOpenFolder == 1)
                    {
                        Process.Start(__directory);
                    }
                    else
                    {
                        string text_Recording = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Saved in path", "Saved in path");
                        progressText.text = text_Recording + ": <color=green>" + path + "</color>";

                        // Replaces the 4-second hide scheduled by the progress callback, so the
                        // path stays visible for 5 seconds.
                        CancelInvoke("HideText");
                        Invoke("HideText", 5f);
                    }
                }, gifName);
            }
        }
    }

    void HideText()
    {
        progressText.gameObject.SetActive(false);
    }
}

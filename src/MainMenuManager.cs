/*
 * Fills the main menu's save-slot list and formats save data for display. On Start, each mini slot
 * gets its index and a draw order, and is filled from whether its save file exists, with its
 * screenshot as the icon. The main save panel is reset, and its slot actions unlock after
 * startingDelayTime. Picking a mini slot hands it to that panel and highlights only that slot.
 * Public helpers format play time and unlock share from a loaded save, copy slot screenshots and
 * load images as sprites; other scripts reach them through the static instance set in Awake.
 */
using System.IO;
using I2.Loc;
using TMPro;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    public static MainMenuManager instance;

    public Canvas generalCanvas;
    public UI_SaveFile saveSlot;
    public UI_MiniSaveSlot[] miniSaveSlots;

    [Space]
    public GameObject deleteAlertGO;
    public TextMeshProUGUI playButtonText;
    // Slot actions stay locked until the menu has finished opening.
    public float startingDelayTime = 1f;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The menu runs at normal time with a free, visible cursor, whatever state the previous
        // scene left.
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        for (int i = 0; i < miniSaveSlots.Length; i++)
        {
            UI_MiniSaveSlot slot = miniSaveSlots[i];
            slot.SetBasicInfo(i);
            slot.initialSortZ = i;
            // Earlier slots draw on top: slot 0 gets order 2100 and slot 3 gets 2097.
            if (slot.canvas != null) slot.canvas.sortingOrder = 2100 - i;

            // Slot index 0 looks for SaveFile1.es3 in persistent data. The icon is loaded only
            // when that save exists; otherwise the slot gets a null sprite.
            bool hasSave = File.Exists(GetSaveFilePath(i));
            slot.SetGameInfo(hasSave, hasSave ? LoadSprite(GetSaveIconPath(i)) : null);
        }

        if (deleteAlertGO != null) deleteAlertGO.SetActive(false);
        saveSlot.ResetSlot();
        UpdatePlayButtonText();

        // Invoke takes the method name as a string, and nameof keeps that string matching the
        // method.
        Invoke(nameof(EndStartingDelay), startingDelayTime);
    }

    void EndStartingDelay()
    {
        saveSlot.startingDelay = true;
    }

    string GetSaveFilePath(int _slotIndex)
    {
        // Files are numbered from 1, so slot index 2 maps to SaveFile3.es3.
        return Path.Combine(Application.persistentDataPath, "SaveFile" + (_slotIndex + 1).ToString() + ".es3");
    }

    string GetSaveIconPath(int _slotIndex)
    {
        // Uses the same numbering as the save: slot index 0 uses Screenshots/SaveIcon1.jpg.
        return Path.Combine(Application.persistentDataPath + "/Screenshots/SaveIcon" + (_slotIndex + 1).ToString() + ".jpg");
    }

    public void SetSlotToLoad(UI_MiniSaveSlot _miniSaveSlot)
    {
        saveSlot.SetSaveSlot(_miniSaveSlot);

        for (int i = 0; i < miniSaveSlots.Length; i++)
        {
            // Only the chosen slot stays highlighted, and every other slot is cleared.
            miniSaveSlots[i].SetHighlight(miniSaveSlots[i] == _miniSaveSlot);
        }
    }

    // Seconds played as hours and minutes, e.g. 3725 -> "01:02".
    public string GetTimeFromLoad(float _seconds)
    {
        // Negative input counts as zero, and hours are not capped: 360000 seconds gives "100:00".
        int totalMinutes = Mathf.FloorToInt(Mathf.Max(_seconds, 0f) / 60f);
        return (totalMinutes / 60).ToString("00") + ":" + (totalMinutes % 60).ToString("00");
    }

    // Share of achievements and skills unlocked in the save, e.g. "42%".
    public string GetStatsPercentageFromLoad(ES3File _saveFile)
    {
        // A missing key yields an empty array, so a save without these stats counts as nothing
        // unlocked.
        bool[] achievements = _saveFile.Load<bool[]>("GameStats.instance.achievementsUnlocked", new bool[0]);
        bool[] skills = _saveFile.Load<bool[]>("UpgradesData.instance.skillsUnlocked", new bool[0]);

        int total = 0;
        int unlocked = 0;
        foreach (bool b in achievements) { total++; if (b) unlocked++; }
        foreach (bool b in skills) { total++; if (b) unlocked++; }

        // Both lists are counted together and the result is floored: 5 of 12 unlocked is 41.67,
        // shown as "41%". With nothing to count, it shows "0%".
        float percentage = total == 0 ? 0f : unlocked * 100f / total;
        return Mathf.FloorToInt(percentage).ToString() + "%";
    }

    public void DuplicateSlotImage(int _fromSlotIndex, int _toSlotIndex)
    {
        string from = GetSaveIconPath(_fromSlotIndex);
        // Nothing happens when the source slot has no icon; an existing icon at the target is
        // overwritten.
        if (File.Exists(from))
            File.Copy(from, GetSaveIconPath(_toSlotIndex), true);
    }

    public Sprite LoadSprite(string _path)
    {
        // Returns null for an empty path or a missing file, and below for bytes that are not a
        // readable image.
        if (string.IsNullOrEmpty(_path) || !File.Exists(_path)) return null;

        // The 2x2 size is a placeholder that LoadImage replaces with the image's own size; each
        // call creates a new texture.
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(_path))) return null;

        // The sprite covers the whole texture, with its pivot at the center.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public void ToggleDeleteAlert_On()
    {
        deleteAlertGO.SetActive(true);
        AudioManager2.instance.PlaySound("Click");
    }

    public void UpdatePlayButtonText()
    {
        if (playButtonText == null) return;

        // The term is looked up on each call, so calling this again refreshes the label.
        playButtonText.text = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Play", "Play");
    }
}

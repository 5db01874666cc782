/*
 * Runs the in-game pause menu and its settings screen. The Pause Menu key closes whichever game
 * menu PlayerGarden.inMenu names, or else opens, closes or steps back through the pause panels;
 * pausing drives Time.timeScale to 0, frees the cursor and mutes 2D audio. Each setting keeps its
 * value in a save_ field: sliders write it through listeners added in Start, and most on/off
 * settings flip a 1/-1 value through a Toggle_ method that calls a matching Update_ method to
 * refresh the localized label and, for some, apply the effect. LoadOptions reads every field from
 * PlayerPrefs with a fallback default, and SaveOptions writes them back whenever the player
 * returns to the options panel. Start must add the listeners and capture the camera defaults
 * before LoadOptions runs, while Update also captures key rebinds and runs the timed auto-save.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;
using TelviVel.FirstPersonController;

public class PauseUI : MonoBehaviour
{
    /// <summary>
    /// Shared reference assigned in Awake, so other scripts can reach the menu from their own
    /// Start. If a second PauseUI wakes, it overwrites this value.
    /// </summary>
    public static PauseUI instance;

    [Header("References")]
    [Space(5f)]
    public Camera mainCamera;

    /// <summary>
    /// Used only to clear the selected UI object when key capture starts.
    /// </summary>
    public EventSystem eventSystem;

    /// <summary>
    /// TogglePause keeps this group and gameGroup in opposite states: one is shown while paused,
    /// the other while playing.
    /// </summary>
    public GameObject pauseGroup;
    public GameObject gameGroup;

    /// <summary>
    /// GoToOptionsPanel, GoToSettingsPanel and GoToStatsPanel each leave exactly one of these three
    /// panels active. Update reads their activeSelf to decide what the Pause key does.
    /// </summary>
    public GameObject optionsPanel;
    public GameObject statsPanel;
    public GameObject settingsPanel;

    /// <summary>
    /// Its interactable flag is recomputed on every pause, from whether CaveManager reports the
    /// player in a cave.
    /// </summary>
    public Button saveButtonPauseButton;

    public Volume postProcessVolume_Game;
    /// <summary>
    /// Fetched from postProcessVolume_Game's profile in Start with TryGet. The brightness slider
    /// and its default setter override its postExposure, so the profile needs a Color Adjustments
    /// override for brightness to work.
    /// </summary>
    ColorAdjustments colorAdjustments;

    /// <summary>
    /// Indexed in parallel with settingCategoryChangeList by currSettingCat. Each entry pairs a
    /// localization name with the group shown for that category.
    /// </summary>
    public SettingsCategory[] settingsCategories;

    /// <summary>
    /// Category tabs. SetSortIndex marks one as Selected and the rest Normal, and Update eases the
    /// category label toward the selected tab.
    /// </summary>
    public UI_SettingChangeCat[] settingCategoryChangeList;
    /// <summary>
    /// Selected category index, reused on every pause so the settings screen reopens on the last
    /// category. It must stay within both category arrays.
    /// </summary>
    public int currSettingCat;
    public Transform settingCatNameTrans;
    public TextMeshProUGUI settingCatNameText;

    [Space]
    public AudioMixerGroup audioMixer;

    public TextMeshProUGUI tittleText;

    /// <summary>
    /// Written only by TogglePause. Co_UpdateUnscaled reads it every frame to hold time at zero,
    /// and Update reads it to decide whether the Pause key may close the menu.
    /// </summary>
    bool inPause = false;

    [Space]
    [Header("GENERAL - Mouse Sensitivity")]
    public Slider mouseSensitivitySlider;
    public TMP_InputField mouseSensitivityInputField;
    /// <summary>
    /// Holds the mapped sensitivity between mouseSensitivityMinValue and mouseSensitivityMaxValue,
    /// not the raw 0–1 slider position. This is the value written to PlayerPrefs.
    /// </summary>
    public float save_MouseSensitivity;

    [Space]
    [Header("GENERAL - FOV")]
    public Slider fovSlider;
    public TMP_InputField fovInputField;
    /// <summary>
    /// Horizontal field of view in degrees. It is converted to a vertical angle with the camera
    /// aspect before it reaches the camera controller.
    /// </summary>
    public float save_Fov;

    [Space]
    [Header("GENERAL - TARGET FPS")]
    public TextMeshProUGUI targetFPSText;
    /// <summary>
    /// Index from 0 to 5 into the frame rates 240, 144, 120, 90, 60 and 30, in that order, as read
    /// by Update_TargetFPS.
    /// </summary>
    public int save_targetFPS = 0;

    [Space]
    [Header("GENERAL - INVERT MOUSE X")]
    public TextMeshProUGUI invertMouseXText;
    /// <summary>
    /// The toggle fields use 1 and -1. Multiplying by -1 flips between them, and each Update_
    /// method treats any value other than its 'on' value as the other state.
    /// </summary>
    public int save_invertMouseX = -1;

    [Space]
    [Header("GENERAL - INVERT MOUSE Y")]
    public TextMeshProUGUI invertMouseYText;
    public int save_invertMouseY = -1;

    [Space]
    [Header("GENERAL - AUTO SAVE")]
    public Slider autoSaveSlider;
    public TMP_InputField autoSaveInputField;
    /// <summary>
    /// Interval index from 0 to 6. Zero disables auto-save, and each step adds ten minutes, so 3
    /// means 1800 seconds.
    /// </summary>
    public int save_AutoSave;
    /// <summary>
    /// Scaled seconds since the last auto-save. While paused, timeScale is 0, so it stops growing.
    /// </summary>
    public float timeToAutoSave;
    public Animator autoSaveAnim;

    [Space]
    [Header("GENERAL - DISTANT ISLANDS")]
    public TextMeshProUGUI distantIslandsText;
    public int save_distantIslands = 1;

    [Space]
    [Header("GENERAL - CHILL MODE")]
    public TextMeshProUGUI chillModeText;
    /// <summary>
    /// Here -1 means hunger and sleep are on, the opposite of most toggles in this class.
    /// </summary>
    public int save_chillMode = -1;

    [Space]
    [Header("GENERAL - AUTOSAVE NEW FILE")]
    public TextMeshProUGUI autoSaveNewFileText;
    public int save_autoSaveNewFile = 1;

    [Space]
    [Header("AUDIO - SFX")]
    public Slider volume_sfxSlider;
    public TMP_InputField volume_sfxInputField;
    /// <summary>
    /// Linear slider level from 0 to 1. A zero is stored as 0.001 so that the log in the decibel
    /// conversion stays finite.
    /// </summary>
    private float save_VolSFX;

    [Space]
    [Header("AUDIO - AMBIENCE")]
    public Slider volume_ambienceSlider;
    public TMP_InputField volume_ambienceInputField;
    private float save_VolAmbience;

    [Space]
    [Header("AUDIO - Music")]
    public Slider volume_MusicSlider;
    public TMP_InputField volume_MusicInputField;
    private float save_volMusic;

    [Space]
    [Header("AUDIO - HUNGER SOUNDS")]
    public TextMeshProUGUI hungerSoundsText;
    public int save_hungerSounds = 1;

    [Space]
    [Header("GRAPHICS - RESOLUTION")]
    public TextMeshProUGUI resolutionText;
    /// <summary>
    /// Index into resolutions. Toggle_Resolution wraps it back to 0 after the last entry.
    /// </summary>
    public int save_resolution = 0;
    public ResolutionItem[] resolutions;

    [Space]
    [Header("GRAPHICS - SCREEN MODE")]
    public TextMeshProUGUI screenModeText;
    /// <summary>
    /// 0 is full-screen window, 1 is maximized window and 2 is windowed. Only mode 0 passes the
    /// full-screen flag to Screen.SetResolution.
    /// </summary>
    public int save_screenMode = 0;

    [Space]
    [Header("GRAPHICS - SHADOWS")]
    public TextMeshProUGUI shadowsText;
    public int save_shadows = 1;

    [Space]
    [Header("GRAPHICS - BLOOM")]
    public TextMeshProUGUI bloomText;
    public int save_bloom = 1;

    [Space]
    [Header("GRAPHICS - PARTICLES")]
    public TextMeshProUGUI particlesDestroyText;
    public int save_particlesDestroy = 1;

    [Space]
    [Header("GRAPHICS - AMBIENT PARTICLES")]
    public TextMeshProUGUI particlesAmbientText;
    public int save_particlesAmbient = 1;
    /// <summary>
    /// Emitters registered at runtime through AddParticleAmbient. Update_ParticlesAmbient plays or
    /// stops every entry present when it runs.
    /// </summary>
    public List<ParticleAmbient> particlesAmbientList = new List<ParticleAmbient>();

    [Space]
    [Header("GRAPHICS - BRIGHTNESS")]
    public Slider brightnessSlider;
    public TMP_InputField brightnessInputField;
    /// <summary>
    /// Slider fraction from 0 to 1, mapped to post-exposure between -3 and 0.25.
    /// </summary>
    public float save_brightness;

    [Space]
    [Header("GRAPHICS - PIXELATION")]
    public Slider pixelationSlider;
    public TMP_InputField pixelationInputField;
    /// <summary>
    /// Slider fraction from 0 to 1, turned into the material's _PixelSize as 5000 minus 4350 times
    /// the fraction.
    /// </summary>
    public float save_pixelation;
    public Material pixelationMat;

    [Space]
    [Header("GRAPHICS - RENDER DISTANCE")]
    public Slider renderDistSlider;
    public TMP_InputField renderDistInputField;
    /// <summary>
    /// Multiplier between 0.5 and 5, produced by the slider listener. TogglePause applies it to
    /// every LODGroup's size on unpause.
    /// </summary>
    public float save_renderDist;
    /// <summary>
    /// Raised by the render distance slider listener and cleared once TogglePause has applied the
    /// value. LOD sizes therefore change only when the menu closes.
    /// </summary>
    private bool renderDistChanged;

    [Space]
    [Header("GIF - Open Folder")]
    public TextMeshProUGUI openFolderText;
    public int save_GifOpenFolder = 1;

    [Space]
    [Header("GIF - Scale")]
    public Slider gifScaleSlider;
    public TMP_InputField gifScaleInputField;
    /// <summary>
    /// Whole percentage of the screen size. The slider works in these units, not in 0–1.
    /// </summary>
    public int save_GifScale;

    [Space]
    [Header("GIF - Duration")]
    public Slider gifDurationSlider;
    public TMP_InputField gifDurationInputField;
    /// <summary>
    /// Whole seconds. It is multiplied by save_GifScale to pick the estimated size band.
    /// </summary>
    public int save_GifDuration;

    public TextMeshProUGUI estimatedWeightText;
    /// <summary>
    /// Sampled from 0 to 1 for both the GIF size estimate colour and the render distance text
    /// colour.
    /// </summary>
    public Gradient estimatedWeightColor;

    [Space]
    [Header("ACCESSIBILITY - FLASHING EFFECT")]
    public TextMeshProUGUI flashingText;
    public int save_flashing = 1;

    [Space]
    [Header("ACCESSIBILITY - CAMERA SHAKE")]
    public TextMeshProUGUI cameraShakeText;
    public int save_cameraShake = 1;

    [Space]
    [Header("ACCESSIBILITY - CAMERA TILT")]
    public TextMeshProUGUI cameraTiltText;
    public int save_cameraTilt = 1;

    [Space]
    [Header("ACCESSIBILITY - CLICK MODE")]
    public TextMeshProUGUI clickModeText;
    /// <summary>
    /// -1 is the Normal click mode and 1 is Automatic. Start and LoadOptions both read it from the
    /// ClickMode key.
    /// </summary>
    public int save_ClickMode = -1;

    [Space]
    [Header("KEY BINDINGS - KEY BINDINGS")]
    public GameObject replaceKeyGroup;
    /// <summary>
    /// Index of the binding waiting for a new key. Update uses it while replaceKeyGroup is visible
    /// and sets it to -1 after a capture.
    /// </summary>
    private int keyIndexToChange;
    /// <summary>
    /// Entry i is assumed to match CharacterInput.actionsList[i]. Update_KeyBindings and the
    /// capture code both index the two lists in step.
    /// </summary>
    public KeyBindingSetting[] keyBindingsInSettings;

    [Space]
    [Header("UI - PICKUP ALERTS")]
    public TextMeshProUGUI pickupAlertsText;
    public int save_pickupAlerts = 1;

    [Space]
    [Header("UI - CREDITS NUMBER")]
    public TextMeshProUGUI creditsNumberText;
    public int save_creditsNumber = 1;

    [Space]
    [Header("UI - ITEM IN HAND")]
    public TextMeshProUGUI itemInHandText;
    public GameObject itemInHandGO;
    public int save_itemInHand = -1;

    [Space]
    [Header("GAMEPLAY - MAX CREATURES")]
    public Slider maxCreaturesSlider;
    public TMP_InputField maxCreaturesInputField;
    /// <summary>
    /// Creature cap from 10 to 50. It maps linearly from the 0–1 slider and is truncated to an int.
    /// </summary>
    public int save_maxCreatures;

    public float mouseSensitivityMaxValue = 200;
    public float mouseSensitivityMinValue = 10;
    [Space(10f)]
    public float mouseSensitivityDefaultValue;
    public float fovMaxValue = 100;
    public float fovMinValue = 60;
    /// <summary>
    /// Captured in Start as the camera's current field of view, converted to horizontal degrees.
    /// RestoreDefaultSettings replaces it with 100.
    /// </summary>
    public float fovDefaultValue;

    /// <summary>
    /// Located once in Awake. Every sensitivity and FOV change goes through it, so a scene without
    /// a CameraController would fail at the first slider change.
    /// </summary>
    private CameraController cameraController;

    /// <summary>
    /// Not saved, so it starts off in each session.
    /// </summary>
    bool option_timer = false;
    public TextMeshProUGUI timerText;

    private void Awake()
    {
        // Assigning the instance in Awake, before any Start runs, lets other components use
        // PauseUI.instance during their Start.
        instance = this;

        cameraController = FindObjectOfType<TelviVel.FirstPersonController.CameraController>();

        // The pause time-scale loop starts here and runs for the object's lifetime.
        StartCoroutine(Co_UpdateUnscaled());
    }

    void Start()
    {
        // Pushes the serialized key indices into CharacterInput early. LoadOptions replaces them
        // later in Start with saved values.
        Update_KeyBindings();

        // ClickMode is read here as well as in LoadOptions, so save_ClickMode already has its
        // saved value when the listeners are attached.
        if (PlayerPrefs.HasKey("ClickMode")) save_ClickMode = PlayerPrefs.GetInt("ClickMode");
        else save_ClickMode = -1;

        if (PlayerPrefs.HasKey("TargetFPS")) save_targetFPS = PlayerPrefs.GetInt("TargetFPS");
        else save_targetFPS = 0;
        Update_TargetFPS();


        // Screen mode is read before resolution so that Update_Resolution gets the saved
        // full-screen flag.
        if (PlayerPrefs.HasKey("ScreenMode")) save_screenMode = PlayerPrefs.GetInt("ScreenMode");
        else save_screenMode = 0;

        // With a saved resolution index, that entry is applied. Otherwise the current window size
        // is reapplied with the full-screen flag for mode 0.
        if (PlayerPrefs.HasKey("Resolution"))
        {
            if (PlayerPrefs.HasKey("Resolution")) save_resolution = PlayerPrefs.GetInt("Resolution");
            else save_resolution = 0;
            Update_Resolution();
        }
        else
        {
            int horizontal = Screen.width;
            int vertical = Screen.height;

            Debug.Log("Screen Resolution: " + horizontal + "x" + vertical);

            bool full = save_screenMode == 0;
            Screen.SetResolution(horizontal, vertical, full);
        }

        Update_ScreenMode();


        // TryGet leaves colorAdjustments null if the profile has no Color Adjustments override.
        postProcessVolume_Game.profile.TryGet(out colorAdjustments);

        // The pause group is briefly activated so that its children's components are initialized.
        // HidePauseMenu turns it off one second later, though the Resume call below already hides
        // it.
        pauseGroup.SetActive(true);
        Invoke("HidePauseMenu", 1f);

        // The options panel is made active here because Update tests its activeSelf to decide that
        // the Pause key should toggle pause.
        optionsPanel.SetActive(true);
        settingsPanel.SetActive(false);

        // Resume sets the unpaused state: cursor locked, time scale 1, 2D audio unmuted and inMenu
        // set to -1.
        Resume();

        // Add listeners to slider listeners of PauseMenu
        mouseSensitivitySlider.onValueChanged.AddListener((x) =>
        {
            // Maps the 0–1 slider linearly onto the sensitivity range. For example, 0.5 gives (200
            // - 10) × 0.5 + 10 = 105 with the default bounds.
            float sensitivityValue = (mouseSensitivityMaxValue - mouseSensitivityMinValue) * x + mouseSensitivityMinValue;
            cameraController.SetCameraSpeed(sensitivityValue);

            mouseSensitivityInputField.text = sensitivityValue.ToString("F0");
            save_MouseSensitivity = sensitivityValue;
        });

        fovSlider.onValueChanged.AddListener((x) =>
        {
            // With the default bounds, slider 0.5 gives 80 horizontal degrees. The camera receives
            // the matching vertical angle for its current aspect.
            float fovValue = (fovMaxValue - fovMinValue) * x + fovMinValue;
            cameraController.SetDefaultFOV(Camera.HorizontalToVerticalFieldOfView(fovValue, cameraController.GetCamera().aspect));

            fovInputField.text = fovValue.ToString("F0");
            save_Fov = fovValue;
        });

        volume_sfxSlider.onValueChanged.AddListener((x) =>
        {
            float volumeValue = x;
            // Log10(0) is negative infinity, so zero is raised to 0.001, which is -60 dB. The
            // stored value is also 0.001, and the field shows 0.
            if (volumeValue == 0)
            {
                volumeValue = 0.001f;
            }
            // 20·log10 converts the linear level to decibels. For example, 0.5 gives about -6 dB
            // and 1 gives 0 dB.
            audioMixer.audioMixer.SetFloat("Volume_SFX", Mathf.Log10(volumeValue) * 20);

            volume_sfxInputField.text = (volumeValue * 100).ToString("F0");
            save_VolSFX = volumeValue;
        });

        volume_ambienceSlider.onValueChanged.AddListener((x) =>
        {
            float volumeValue = x;
            if (volumeValue == 0)
            {
                volumeValue = 0.001f;
            }
            audioMixer.audioMixer.SetFloat("Volume_Ambience", Mathf.Log10(volumeValue) * 20);

            volume_ambienceInputField.text = (volumeValue * 100).ToString("F0");
            save_VolAmbience = volumeValue;
        });

        volume_MusicSlider.onValueChanged.AddListener((x) =>
        {
            float volumeValue = x;
            if (volumeValue == 0)
            {
                volumeValue = 0.001f;
            }
            audioMixer.audioMixer.SetFloat("Volume_Music", Mathf.Log10(volumeValue) * 20);

            volume_MusicInputField.text = (volumeValue * 100).ToString("F0");
            save_volMusic = volumeValue;
        });

        gifScaleSlider.onValueChanged.AddListener((x) =>
        {
            int valueInt = Mathf.RoundToInt(x);

            // The product is divided as integers, so the fraction is dropped before RoundToInt.
            // For example, 1920 × 30 / 100 gives 576.
            int horizontal = Mathf.RoundToInt(Screen.width * valueInt / 100);
            int vertical = Mathf.RoundToInt(Screen.height * valueInt / 100);
            gifScaleInputField.text = valueInt.ToString("F0") + "% (" + horizontal + "x" + vertical + ")";

            save_GifScale = valueInt;
            // Scale and duration changes both refresh the estimated file size, since it depends on
            // their product.
            Update_GifEstimatedWeight();
        });

        brightnessSlider.onValueChanged.AddListener((x) =>
        {
            float bVal = x;
            brightnessInputField.text = (bVal * 100).ToString("F0") + "%";
            save_brightness = bVal;

            // Slider 1 gives +0.25 exposure, 0.5 gives -1.375, and 0 gives -3.
            float brightnessValue = Mathf.Lerp(-3f, 0.25f, save_brightness);
            colorAdjustments.postExposure.Override(brightnessValue);
        });

        maxCreaturesSlider.onValueChanged.AddListener((x) =>
        {
            float value = x;
            // The cast truncates. For example, slider 0.125 gives exactly 15, and 0.99 gives 49.6,
            // which becomes 49.
            save_maxCreatures = (int)Mathf.Lerp(10f, 50f, value);
            maxCreaturesInputField.text = save_maxCreatures.ToString("F0");
        });


        pixelationSlider.onValueChanged.AddListener((x) =>
        {
            float pVal = x;
            pixelationInputField.text = (pVal * 100).ToString("F0") + "%";
            save_pixelation = pVal;

            // Slider 1 gives _PixelSize 650 and slider 0 gives 5000, so a higher slider value
            // means a lower _PixelSize.
            pixelationMat.SetFloat("_PixelSize", 5000f - (save_pixelation * 4350f));
        });

        renderDistSlider.onValueChanged.AddListener((x) =>
        {
            float rVal = x;
            // Slider 0 gives 0.5 (50%), 0.12 gives 1.04 (104%), and 1 gives 5.0 (500%).
            float rVal_a = Mathf.Lerp(0.5f, 5.0f, rVal);
            renderDistInputField.text = (rVal_a * 100).ToString("F0") + "%";
            save_renderDist = rVal_a;
            // The new size is only stored here. TogglePause applies it to the LOD groups when the
            // menu closes.
            renderDistChanged = true;
            // The colour is sampled at the multiplier divided by 5, so 1.0 samples the gradient at
            // 0.2.
            renderDistInputField.textComponent.color = estimatedWeightColor.Evaluate(save_renderDist / 5.0f);
        });

        gifDurationSlider.onValueChanged.AddListener((x) =>
        {
            int valueInt = Mathf.RoundToInt(x);
            gifDurationInputField.text = valueInt.ToString("F0") + "s";

            save_GifDuration = valueInt;
            Update_GifEstimatedWeight();
        });

        autoSaveSlider.onValueChanged.AddListener((x) =>
        {
            int valueInt = Mathf.RoundToInt(x);

            // The slider works in whole interval steps, and the label is rebuilt from the rounded
            // value.
            save_AutoSave = valueInt;
            Update_AutoSave();
        });

        // Save default values of settings in case player wants to reset it	
        mouseSensitivityDefaultValue = cameraController.GetCameraSpeed();
        fovDefaultValue = Camera.VerticalToHorizontalFieldOfView(cameraController.GetCamera().fieldOfView, cameraController.GetCamera().aspect);

        // LoadOptions assigns slider values, which fires the listeners added above, so it must run
        // after them.
        LoadOptions();
    }

    void HidePauseMenu()
    {
        pauseGroup.SetActive(false);
    }
    void Update()
    {
        // The Pause Menu action is checked before anything else. inMenu values 18 and 20 ignore it
        // entirely.
        if (CharacterInput.instance.GetKeyState_Down("Pause Menu"))
        {
            if (PlayerGarden.instance.inMenu != 18 && PlayerGarden.instance.inMenu != 20)
            {
                // Each numbered inMenu value closes its own menu. Most of them also reset player
                // movement, while the build menu (3) instead plays a close sound and shows the
                // current bar.
                if (PlayerGarden.instance.inMenu == 2)
                {
                    CraftManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 1)
                {
                    InventoryManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 3)
                {
                    InventoryManager.instance.CloseBuildMenu();
                    AudioManager2.instance.PlaySound("BuildMenu_Close");
                    InventoryManager.instance.ShowCurrentBar();
                }
                else if (PlayerGarden.instance.inMenu == 4)
                {
                    UI_CreditShopManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 5)
                {
                    UI_BedManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 6)
                {
                    UI_MarketManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 7)
                {
                    ResearchManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 8)
                {
                }
                else if (PlayerGarden.instance.inMenu == 9)
                {
                    UI_ChestManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 10)
                {
                    UI_PetManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 11)
                {
                    UI_NotesManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 12)
                {
                    // Value 12 cancels the travel rather than closing a menu.
                    MineManager.instance.CancelTravel();
                }
                else if (PlayerGarden.instance.inMenu == 14)
                {
                    BuildsMaterialManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 15)
                {
                    TeleportPlatformManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 16)
                {
                    DayNightCycle.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 17)
                {
                    UI_SplittingMenu.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else if (PlayerGarden.instance.inMenu == 19)
                {
                    UI_MeteoriteFinderManager.instance.CloseMenu();
                    FirstPersonController.instance.ResetMovementWhenCloseUI();
                }
                else
                {
                    // Values not matched above reach this branch, including 0 (paused) and -1
                    // (playing). An open language panel is closed first, before any pause panel is
                    // handled.
                    if (MainMenuLanguage.instance.panelGO.activeSelf)
                    {
                        MainMenuLanguage.instance.ToggleMenu(false);
                    }
                    else
                    {
                        if (optionsPanel.activeSelf)
                        {
                            // While paused, the Pause key closes the menu only when actions 9 and
                            // 4 have different keys. When they share a key, this press can open
                            // the pause menu but not close it.
                            if (CharacterInput.instance.actionsList[9].actionKey != CharacterInput.instance.actionsList[4].actionKey || !inPause)
                                TogglePause(!inPause);
                        }
                        else if (settingsPanel.activeSelf)
                        {
                            // From settings or stats, the Pause key goes back to the options
                            // panel, which also saves all options. The same key check as above
                            // applies.
                            if (CharacterInput.instance.actionsList[9].actionKey != CharacterInput.instance.actionsList[4].actionKey)
                                GoToOptionsPanel();
                        }
                        else if (statsPanel.activeSelf)
                        {
                            if (CharacterInput.instance.actionsList[9].actionKey != CharacterInput.instance.actionsList[4].actionKey)
                                GoToOptionsPanel();
                        }
                    }
                }
            }
        }

        // The label eases toward the selected tab, raised 290 units, at rate 15 per second of
        // unscaled time. It keeps moving while timeScale is 0.
        if (settingsPanel.activeSelf)
            settingCatNameTrans.transform.localPosition = Vector3.Lerp(settingCatNameTrans.transform.localPosition, new Vector3(settingCategoryChangeList[currSettingCat].transform.localPosition.x, settingCategoryChangeList[currSettingCat].transform.localPosition.y + 290, 0), Time.unscaledDeltaTime * 15f);

        if (replaceKeyGroup.activeSelf)
        {
            if (Input.anyKeyDown)
            {
                // Scans every KeyCode for one that is currently held. Mouse buttons are KeyCodes
                // too, so a click can become a binding.
                foreach (KeyCode kcode in Enum.GetValues(typeof(KeyCode)))
                {
                    if (Input.GetKey(kcode))
                    {
                        for (int i = 0; i < keyBindingsInSettings.Length; i++)
                        {
                            // Only the entry at keyIndexToChange changes. Its stored value is the
                            // KeyCode's integer, which is what SaveOptions writes to PlayerPrefs.
                            if (keyIndexToChange == i) keyBindingsInSettings[i].save_keyValueIndex = (int)kcode;
                        }

                        CharacterInput.instance.actionsList[keyIndexToChange].actionKey = kcode;
                        replaceKeyGroup.SetActive(false);

                        // Restores inMenu to -1 so that the Pause key handling works again. The
                        // new binding is saved only when SaveOptions runs.
                        PlayerGarden.instance.inMenu = -1;

                        // keyIndexToChange is set to -1 and replaceKeyGroup is hidden before the
                        // loop ends. The loop then stops, so any other held key is ignored.
                        keyIndexToChange = -1;
                        // Update_KeyBindings writes every saved index back into CharacterInput and
                        // redraws each binding's label with its key.
                        Update_KeyBindings();
                        break;
                    }
                }
            }
        }

        // Time.deltaTime is scaled, so the countdown pauses with the game. Index 2 fires after
        // 1200 seconds of play.
        if (save_AutoSave != 0)
        {
            timeToAutoSave += Time.deltaTime;
            if (timeToAutoSave >= save_AutoSave * 600)
            {
                timeToAutoSave = 0;
                // The timed save passes true as its first argument, where SaveManually and the
                // quit path pass false.
                SaveDataGarden.instance.SaveData(true, false);

                // Playing from normalized time 0 restarts the notification even if it is already
                // showing.
                autoSaveAnim.Play("AutoSave_Show", -1, 0);
                AudioManager2.instance.PlaySound("AutoSaveDone");

                print("GAME AUTO-SAVED");
            }
        }
    }

    /// <summary>
    /// Runs once per frame for as long as the object is enabled, forcing the time scale toward zero
    /// while paused.
    /// </summary>
    private IEnumerator Co_UpdateUnscaled()
    {
        while (true)
        {
            previousUnscaledDeltaTime = Time.realtimeSinceStartup;

            // Mathf.Lerp clamps t to 1. With the default speed of 10, time scale becomes 0 on the
            // first paused frame; speeds below 1 would ease it down over several frames.
            if (inPause) Time.timeScale = Mathf.Lerp(Time.timeScale, 0f, 1f * pauseTimeScaleLerpSpeed);
            yield return null;
        }
    }
    private float previousUnscaledDeltaTime;
    /// <summary>
    /// Used as the lerp factor each frame, not multiplied by delta time, so values of 1 or more
    /// stop time at once.
    /// </summary>
    public float pauseTimeScaleLerpSpeed = 10f;

    /// <summary>
    /// The only method that changes inPause. Every effect of pausing and resuming is applied or
    /// undone here.
    /// </summary>
    private void TogglePause(bool active)
    {

        inPause = active;

        if (inPause)
        {
            // inMenu 0 marks the pause menu as open. Update's fallback branch handles it.
            PlayerGarden.instance.inMenu = 0;

            // Reselecting the stored category refreshes the tab states and visible group on each
            // open. It also plays the category sound.
            SetSortIndex(currSettingCat);
            Update_HoldClick();

            saveButtonPauseButton.interactable = !CaveManager.instance.inCave ? true : false;
        }
        else
        {
            PlayerGarden.instance.inMenu = -1;

            FirstPersonController.instance.ResetMovementWhenCloseUI();

            // LOD groups are found and resized only if the render distance changed while the menu
            // was open. Each group's size is set to the same multiplier.
            if (renderDistChanged)
            {
                var r_ = FindObjectsOfType<LODGroup>();
                for (int i = 0; i < r_.Length; i++)
                {
                    r_[i].size = save_renderDist;
                }

                renderDistChanged = false;
            }
        }

        pauseGroup.SetActive(inPause);
        gameGroup.SetActive(!inPause);

        Cursor.visible = inPause;
        // The cursor is freed for the menu and locked again for play.
        Cursor.lockState = inPause ? CursorLockMode.None : CursorLockMode.Locked;

        // Resuming restores normal time immediately. Pausing leaves the change to
        // Co_UpdateUnscaled, which zeroes it on its next frame.
        if (!inPause) Time.timeScale = 1f;

        if (inPause)
        {
            // Only 2D sounds are muted and unmuted here, through AudioLibrary.
            AudioLibrary.MuteAll2D();
        }
        else
        {
            AudioLibrary.UnmuteAll2D();
        }

    }

    private void EnableDepthOfField(bool enabled)
    {

    }

    /// <summary>
    /// Public entry point for a resume button. It goes through TogglePause so all unpause effects
    /// run.
    /// </summary>
    public void Resume()
    {
        TogglePause(false);
    }

    public void ToggleTimer()
    {

        // Flips the flag, shows or hides the timer object in GameManagerGarden, and rebuilds the
        // localized On/Off label.
        option_timer = !option_timer;

        GameManagerGarden.instance.timerGO.SetActive(option_timer);

        if (option_timer)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Timer:", "Timer:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");
            timerText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Timer:", "Timer:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");
            timerText.text = string1 + " " + string2;
        }
    }

    //FPS
    public void Toggle_TargetFPS()
    {
        // Steps through the six frame-rate slots and wraps back to 240 after 30.
        save_targetFPS += 1;
        if (save_targetFPS >= 6) save_targetFPS = 0;

        Update_TargetFPS();
    }
    private void Update_TargetFPS()
    {
        // Each slot sets both the label and Application.targetFrameRate. An index outside 0–5
        // changes neither.
        if (save_targetFPS == 0)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Target FPS:", "Target FPS:");

            targetFPSText.text = string1 + " " + 240.ToString();
            Application.targetFrameRate = 240;
        }
        else if (save_targetFPS == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Target FPS:", "Target FPS:");

            targetFPSText.text = string1 + " " + 144.ToString();
            Application.targetFrameRate = 144;
        }
        else if (save_targetFPS == 2)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Target FPS:", "Target FPS:");

            targetFPSText.text = string1 + " " + 120.ToString();
            Application.targetFrameRate = 120;
        }
        else if (save_targetFPS == 3)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Target FPS:", "Target FPS:");

            targetFPSText.text = string1 + " " + 90.ToString();
            Application.targetFrameRate = 90;
        }
        else if (save_targetFPS == 4)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Target FPS:", "Target FPS:");

            targetFPSText.text = string1 + " " + 60.ToString();
            Application.targetFrameRate = 60;
        }
        else if (save_targetFPS == 5)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Target FPS:", "Target FPS:");

            targetFPSText.text = string1 + " " + 30.ToString();
            Application.targetFrameRate = 30;
        }
    }

    //Graphics
    public void Toggle_Resolution()
    {
        // Wraps to the first resolution after the last, so an empty resolutions array would make
        // the following index access fail.
        save_resolution += 1;
        if (save_resolution >= resolutions.Length) save_resolution = 0;

        Update_Resolution();
    }
    private void Update_Resolution()
    {

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Screen Resolution:", "Screen Resolution:");

        // The label and the applied size both come from resolutions[save_resolution]. Full screen
        // is requested only in screen mode 0.
        resolutionText.text = string1 + " " + resolutions[save_resolution].horizontal.ToString() + "x" + resolutions[save_resolution].vertical.ToString();

        bool full = save_screenMode == 0;
        Screen.SetResolution(resolutions[save_resolution].horizontal, resolutions[save_resolution].vertical, full);
    }

    public void Toggle_ScreenMode()
    {
        save_screenMode += 1;
        // Cycles through the three modes 0, 1, 2 and back to 0.
        if (save_screenMode >= 3) save_screenMode = 0;

        Update_ScreenMode();
    }
    private void Update_ScreenMode()
    {
        // Each mode writes the localized label and sets Screen.fullScreenMode. An index outside
        // 0–2 changes nothing.
        if (save_screenMode == 0)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Screen Mode:", "Screen Mode:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Full Screen", "Full Screen");

            screenModeText.text = string1 + " " + string2;
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
        }
        else if (save_screenMode == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Screen Mode:", "Screen Mode:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Maximized Window", "Maximized Window");

            screenModeText.text = string1 + " " + string2;
            Screen.fullScreenMode = FullScreenMode.MaximizedWindow;
        }
        else if (save_screenMode == 2)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Screen Mode:", "Screen Mode:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Windowed", "Windowed");

            screenModeText.text = string1 + " " + string2;
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
    }

    public void Toggle_Shadows()
    {
        save_shadows *= -1;
        Update_Shadows();
    }
    private void Update_Shadows()
    {
        if (save_shadows == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Shadows:", "Shadows:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            shadowsText.text = string1 + " " + string2;

            //URP
            var cameraData = mainCamera.GetUniversalAdditionalCameraData();
            if (cameraData != null)
            {
                cameraData.renderShadows = true;
            }

        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Shadows:", "Shadows:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            shadowsText.text = string1 + " " + string2;

            //URP
            var cameraData = mainCamera.GetUniversalAdditionalCameraData();
            if (cameraData != null)
            {
                cameraData.renderShadows = false;
            }
        }
    }

    public void Toggle_Bloom()
    {
        save_bloom *= -1;
        Update_Bloom();
    }
    /// <summary>
    /// Only the label changes here; no bloom effect is touched in this method.
    /// </summary>
    private void Update_Bloom()
    {
        if (save_bloom == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Bloom:", "Bloom:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            bloomText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Bloom:", "Bloom:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            bloomText.text = string1 + " " + string2;
        }
    }

    public void Toggle_HungerSounds()
    {
        save_hungerSounds *= -1;
        Update_HungerSounds();
    }
    private void Update_HungerSounds()
    {
        if (save_hungerSounds == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Hunger Sounds:", "Hunger Sounds:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            hungerSoundsText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Hunger Sounds:", "Hunger Sounds:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            hungerSoundsText.text = string1 + " " + string2;
        }
    }

    public void Toggle_ParticlesDestroy()
    {
        save_particlesDestroy *= -1;
        Update_ParticlesDestroy();
    }
    private void Update_ParticlesDestroy()
    {
        if (save_particlesDestroy == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Break Particles", "Break Particles");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            particlesDestroyText.text = string1 + ": " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Break Particles", "Break Particles");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            particlesDestroyText.text = string1 + ": " + string2;
        }
    }

    public void Toggle_ParticlesAmbient()
    {
        save_particlesAmbient *= -1;
        Update_ParticlesAmbient();
    }
    private void Update_ParticlesAmbient()
    {
        if (save_particlesAmbient == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Ambient Particles", "Ambient Particles");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            particlesAmbientText.text = string1 + ": " + string2;

            // Every registered emitter is started or stopped to match the setting.
            for (int i = 0; i < particlesAmbientList.Count; i++)
            {
                particlesAmbientList[i].PlayParticles();
            }
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Ambient Particles", "Ambient Particles");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            particlesAmbientText.text = string1 + ": " + string2;

            for (int i = 0; i < particlesAmbientList.Count; i++)
            {
                particlesAmbientList[i].StopParticles();
            }
        }
    }

    /// <summary>
    /// Emitters register themselves here. They are played or stopped only at the next
    /// Update_ParticlesAmbient or SetParticlesAmbientDefaultValue call.
    /// </summary>
    public void AddParticleAmbient(ParticleAmbient _particle)
    {
        particlesAmbientList.Add(_particle);
    }

    //General
    public void Toggle_InvertMouseX()
    {
        save_invertMouseX *= -1;
        Update_InvertMouseX();
    }
    private void Update_InvertMouseX()
    {
        if (save_invertMouseX == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Invert mouse x axis:", "Invert mouse x axis:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            invertMouseXText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Invert mouse x axis:", "Invert mouse x axis:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            invertMouseXText.text = string1 + " " + string2;
        }
    }

    public void Toggle_InvertMouseY()
    {
        save_invertMouseY *= -1;
        Update_InvertMouseY();
    }
    private void Update_InvertMouseY()
    {
        if (save_invertMouseY == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Invert mouse y axis:", "Invert mouse y axis:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            invertMouseYText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Invert mouse y axis:", "Invert mouse y axis:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            invertMouseYText.text = string1 + " " + string2;
        }
    }

    //Accessibility
    public void Toggle_Flashing()
    {
        save_flashing *= -1;
        Update_Flashing();
    }
    private void Update_Flashing()
    {
        if (save_flashing == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Flashing Effect:", "Flashing Effect:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            flashingText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Flashing Effect:", "Flashing Effect:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            flashingText.text = string1 + " " + string2;
        }
    }

    public void Toggle_CameraShake()
    {
        save_cameraShake *= -1;
        Update_CameraShake();
    }
    private void Update_CameraShake()
    {
        if (save_cameraShake == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Camera Shake:", "Camera Shake:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            cameraShakeText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Camera Shake:", "Camera Shake:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            cameraShakeText.text = string1 + " " + string2;
        }
    }

    public void Toggle_CameraTilt()
    {
        save_cameraTilt *= -1;
        Update_CameraTilt();
    }
    private void Update_CameraTilt()
    {
        if (save_cameraTilt == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Camera Tilt:", "Camera Tilt:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            cameraTiltText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Camera Tilt:", "Camera Tilt:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            cameraTiltText.text = string1 + " " + string2;
        }
    }

    public void Toggle_HoldClick()
    {
    }
    private void Update_HoldClick()
    {
    }

    public void Toggle_ClickMode()
    {
        save_ClickMode *= -1;
        Update_ClickMode();
    }
    private void Update_ClickMode()
    {
        // The -1 state reads as Normal, and any other value reads as Automatic.
        if (save_ClickMode == -1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Click", "Click");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Normal", "Normal");

            clickModeText.text = string1 + ": " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Click", "Click");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Automatic", "Automatic");

            clickModeText.text = string1 + ": " + string2;
        }
    }

    public void Toggle_PickupAlerts()
    {
        save_pickupAlerts *= -1;
        Update_PickupAlerts();
    }
    private void Update_PickupAlerts()
    {
        if (save_pickupAlerts == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Pickup alerts:", "Pickup alerts:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            pickupAlertsText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Pickup alerts:", "Pickup alerts:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            pickupAlertsText.text = string1 + " " + string2;
        }
    }

    public void Toggle_CreditsNumber()
    {
        save_creditsNumber *= -1;
        Update_CreditsNumber();
    }
    private void Update_CreditsNumber()
    {
        if (save_creditsNumber == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Credits number:", "Credits number:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            creditsNumberText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Credits number:", "Credits number:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            creditsNumberText.text = string1 + " " + string2;
        }
    }

    public void Toggle_ItemInHand()
    {
        save_itemInHand *= -1;
        Update_ItemInHand();
    }
    private void Update_ItemInHand()
    {
        if (save_itemInHand == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Show Item In Hand:", "Show Item In Hand:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            itemInHandText.text = string1 + " " + string2;
            // Besides the label, the on state shows itemInHandGO and the off state hides it.
            itemInHandGO.SetActive(true);
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Show Item In Hand:", "Show Item In Hand:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            itemInHandText.text = string1 + " " + string2;
            itemInHandGO.SetActive(false);
        }
    }

    // Key bindings
    public void TryChangeKey(int _keyIndex)
    {
        // Showing replaceKeyGroup arms the capture loop in Update. inMenu 8 makes the Pause key do
        // nothing until a key is captured.
        replaceKeyGroup.SetActive(true);
        keyIndexToChange = _keyIndex;
        PlayerGarden.instance.inMenu = 8;

        // Clears the UI selection so that no button stays selected during capture.
        eventSystem.SetSelectedGameObject(null);
    }
    private void Update_KeyBindings()
    {

        for (int i = 0; i < keyBindingsInSettings.Length; i++)
        {
            // Casts the stored integer back to a KeyCode. CharacterInput.actionsList must be at
            // least as long as keyBindingsInSettings.
            CharacterInput.instance.actionsList[i].actionKey = (KeyCode)keyBindingsInSettings[i].save_keyValueIndex;

            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/" + keyBindingsInSettings[i].keyTittleName, keyBindingsInSettings[i].keyTittleName);
            // The label shows the localized action name, then the bound key in grey quotes using
            // TextMeshPro rich text.
            keyBindingsInSettings[i].keyText.text = string1 + " " + "'<color=grey>" + CharacterInput.instance.GetActionKeyCode(i).ToString() + "</color>'";
        }
    }

    //GIF
    public void Toggle_GifOpenFolder()
    {
        save_GifOpenFolder *= -1;
        Update_GifOpenFolder();
    }
    private void Update_GifOpenFolder()
    {
        if (save_GifOpenFolder == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Open folder when finish:", "Open folder when finish:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            openFolderText.text = string1 + " " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Open folder when finish:", "Open folder when finish:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            openFolderText.text = string1 + " " + string2;
        }
    }

    public void Toggle_DistantIslands()
    {
        save_distantIslands *= -1;
        Update_DistantIslands();
    }
    private void Update_DistantIslands()
    {
        if (save_distantIslands == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Enable distant islands:", "Enable distant islands:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            distantIslandsText.text = string1 + " " + string2;

            // Turning the option on enables every island. Turning it off keeps only the current
            // one, through IslandsManager.
            IslandsManager.instance.EnableAllIslands();
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Enable distant islands:", "Enable distant islands:");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            distantIslandsText.text = string1 + " " + string2;

            IslandsManager.instance.DisableAllIslandsExceptCurrent();
        }
    }

    public void Toggle_ChillMode()
    {
        save_chillMode *= -1;
        Update_ChillMode();
    }
    private void Update_ChillMode()
    {
        if (save_chillMode == -1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Hunger and Sleep", "Hunger and Sleep");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            chillModeText.text = string1 + ": " + string2;
            // The -1 state shows 'On' and enables the hunger and sleep bars. The other state
            // disables them.
            PlayerGarden.instance.ToggleHungerSleepBarsState(true);
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Hunger and Sleep", "Hunger and Sleep");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            chillModeText.text = string1 + ": " + string2;
            PlayerGarden.instance.ToggleHungerSleepBarsState(false);
        }
    }

    public void Toggle_AutoSaveNewFile()
    {
        save_autoSaveNewFile *= -1;
        Update_AutoSaveNewFile();
    }
    private void Update_AutoSaveNewFile()
    {
        if (save_autoSaveNewFile == 1)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Auto-Save creates new file", "Auto-Save creates new file");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

            autoSaveNewFileText.text = string1 + ": " + string2;
        }
        else
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Auto-Save creates new file", "Auto-Save creates new file");
            string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

            autoSaveNewFileText.text = string1 + ": " + string2;
        }
    }

    public void GoToOptionsPanel()
    {
        settingsPanel.SetActive(false);
        optionsPanel.SetActive(true);
        statsPanel.SetActive(false);

        // Every panel change that ends on the options panel writes all settings to PlayerPrefs.
        SaveOptions();
    }

    public void GoToSettingsPanel()
    {
        settingsPanel.SetActive(true);
        optionsPanel.SetActive(false);
        statsPanel.SetActive(false);
    }

    public void GoToStatsPanel()
    {
        settingsPanel.SetActive(false);
        optionsPanel.SetActive(false);
        statsPanel.SetActive(true);
    }

    public void ResetRun()
    {

        // Reloads the game scene directly, with no save call in this method.
        SceneManager.LoadScene("Scene_Game");
    }

    public void SetMouseSensitivityDefaultValue()
    {
        cameraController.SetCameraSpeed(mouseSensitivityDefaultValue);

        // Inverts the slider mapping. For example, the value 80 with bounds 10–200 gives (80 - 10)
        // / 190 ≈ 0.368, and assigning it fires the listener, which stores the value.
        mouseSensitivitySlider.value = (mouseSensitivityDefaultValue - mouseSensitivityMinValue) / (mouseSensitivityMaxValue - mouseSensitivityMinValue);
        mouseSensitivityInputField.text = mouseSensitivityDefaultValue.ToString("F0");
    }

    public void SetFOVDefaultValue()
    {
        cameraController.SetDefaultFOV(Camera.HorizontalToVerticalFieldOfView(fovDefaultValue, cameraController.GetCamera().aspect));

        // With fovDefaultValue 100 and bounds 60–100, the slider goes to 1.
        fovSlider.value = (fovDefaultValue - fovMinValue) / (fovMaxValue - fovMinValue);
        fovInputField.text = fovDefaultValue.ToString("F0");
    }

    public void SetVolumeDefaultValue()
    {
        // Setting the slider fires its listener when the value changes, which also stores 0.5. The
        // mixer gets about -6 dB.
        volume_sfxSlider.value = 0.5f;
        audioMixer.audioMixer.SetFloat("Volume_SFX", Mathf.Log10(0.5f) * 20);
        volume_sfxInputField.text = 50.ToString();
    }

    public void SetVolumeAmbienceDefaultValue()
    {
        volume_ambienceSlider.value = 0.5f;
        audioMixer.audioMixer.SetFloat("Volume_Ambience", Mathf.Log10(0.5f) * 20);
        volume_ambienceInputField.text = 50.ToString();
    }

    public void SetVolumeMusicDefaultValue()
    {
        volume_MusicSlider.value = 0.5f;
        audioMixer.audioMixer.SetFloat("Volume_Music", Mathf.Log10(0.5f) * 20);
        volume_MusicInputField.text = 50.ToString();
    }

    public void SetResolutionDefaultValue()
    {
        // Resets only the index and the label to the first entry of resolutions.
        save_resolution = 0;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Screen Resolution:", "Screen Resolution:");

        resolutionText.text = string1 + " " + resolutions[save_resolution].horizontal.ToString() + "x" + resolutions[save_resolution].vertical.ToString();
    }

    public void SetTargetFPSDefaultValue()
    {
        // Slot 0 is 240 FPS, written directly rather than through Update_TargetFPS.
        save_targetFPS = 0;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Target FPS:", "Target FPS:");

        targetFPSText.text = string1 + " " + 240.ToString();
        Application.targetFrameRate = 240;

    }

    public void SetScreenModeDefaultValue()
    {
        // Mode 0 is the full-screen window.
        save_screenMode = 0;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Screen Mode:", "Screen Mode:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Full Screen", "Full Screen");

        screenModeText.text = string1 + " " + string2;
        Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
    }

    public void SetShadowsDefaultValue()
    {
        save_shadows = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Shadows:", "Shadows:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        shadowsText.text = string1 + " " + string2;

        // Mirrors the 'on' branch of Update_Shadows, including the null check on the URP camera
        // data.
        var cameraData = mainCamera.GetUniversalAdditionalCameraData();
        if (cameraData != null)
        {
            cameraData.renderShadows = true;
        }
    }

    public void SetBloomDefaultValue()
    {
        save_bloom = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Bloom:", "Bloom:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        bloomText.text = string1 + " " + string2;
    }

    public void SetHungerSoundsDefaultValue()
    {
        save_hungerSounds = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Hunger Sounds:", "Hunger Sounds:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        hungerSoundsText.text = string1 + " " + string2;
    }

    public void SetParticlesDestroyDefaultValue()
    {
        save_particlesDestroy = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Break Particles", "Break Particles");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        particlesDestroyText.text = string1 + ": " + string2;
    }

    public void SetParticlesAmbientDefaultValue()
    {
        save_particlesAmbient = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Ambient Particles", "Ambient Particles");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        particlesAmbientText.text = string1 + ": " + string2;

        // Restarting every registered emitter keeps them in step with the 'on' value just set.
        for (int i = 0; i < particlesAmbientList.Count; i++)
        {
            particlesAmbientList[i].PlayParticles();
        }
    }

    public void SetInvertMouseXDefaultValue()
    {
        save_invertMouseX = -1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Invert mouse x axis:", "Invert mouse x axis:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

        invertMouseXText.text = string1 + " " + string2;
    }

    public void SetInvertMouseYDefaultValue()
    {
        save_invertMouseY = -1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Invert mouse y axis:", "Invert mouse y axis:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

        invertMouseYText.text = string1 + " " + string2;
    }

    public void SetFlashingDefaultValue()
    {
        save_flashing = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Flashing Effect:", "Flashing Effect:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        flashingText.text = string1 + " " + string2;
    }

    public void SetCameraShakeDefaultValue()
    {
        save_cameraShake = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Camera Shake:", "Camera Shake:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        cameraShakeText.text = string1 + " " + string2;
    }

    public void SetCameraTiltDefaultValue()
    {
        save_cameraTilt = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Camera Tilt:", "Camera Tilt:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        cameraTiltText.text = string1 + " " + string2;
    }

    public void SetHoldClickDefaultValue()
    {

    }

    public void SetClickModeDefaultValue()
    {
        // -1 is the Normal click mode. The label here is built from the key 'OptionsMenu/Click:'
        // with a space, not from 'OptionsMenu/Click' with ': '.
        save_ClickMode = -1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Click:", "Click:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Normal", "Normal");

        clickModeText.text = string1 + " " + string2;
    }

    public void SetPickupAlertsDefaultValue()
    {
        save_pickupAlerts = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Pickup alerts:", "Pickup alerts:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        pickupAlertsText.text = string1 + " " + string2;
    }

    public void SetCreditsNumberDefaultValue()
    {
        save_creditsNumber = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Credits number:", "Credits number:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        creditsNumberText.text = string1 + " " + string2;
    }

    public void SetItemInHandDefaultValue()
    {
        save_itemInHand = -1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Show Item In Hand:", "Show Item In Hand:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");

        itemInHandText.text = string1 + " " + string2;
        itemInHandGO.SetActive(false);
    }

    public void SetKeyBindingDefaultValue()
    {

        for (int i = 0; i < keyBindingsInSettings.Length; i++)
        {
            // Copies each binding's default KeyCode into its saved index, then into
            // CharacterInput, and redraws the label.
            keyBindingsInSettings[i].save_keyValueIndex = keyBindingsInSettings[i].defaultKeyValueIndex;
            CharacterInput.instance.actionsList[i].actionKey = (KeyCode)keyBindingsInSettings[i].save_keyValueIndex;

            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/" + keyBindingsInSettings[i].keyTittleName, keyBindingsInSettings[i].keyTittleName);
            keyBindingsInSettings[i].keyText.text = string1 + " " + "'<color=grey>" + CharacterInput.instance.GetActionKeyCode(i).ToString() + "</color>'";
        }
    }

    public void SetGifOpenFolderDefaultValue()
    {
        save_GifOpenFolder = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Open folder when finish:", "Open folder when finish:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        openFolderText.text = string1 + " " + string2;
    }

    public void SetDistantIslandsDefaultValue()
    {
        // The value and label reset here without calling IslandsManager. RestoreDefaultSettings
        // does not call this method.
        save_distantIslands = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Enable distant islands:", "Enable distant islands:");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        distantIslandsText.text = string1 + " " + string2;
    }

    public void SetChillModeDefaultValue()
    {
        // RestoreDefaultSettings does not call this setter either, and the hunger and sleep bars
        // are not toggled here.
        save_chillMode = -1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Hunger and Sleep", "Hunger and Sleep");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        chillModeText.text = string1 + ": " + string2;
    }

    public void SetAutoSaveNewFileDefaultValue()
    {
        save_autoSaveNewFile = 1;

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Auto-Save creates new file", "Auto-Save creates new file");
        string string2 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");

        autoSaveNewFileText.text = string1 + ": " + string2;
    }

    public void SetGifScaleDefaultValue()
    {
        save_GifScale = 30;
        // The slider is in percent, so 30 is set directly. Its listener recomputes the label and
        // the size estimate when the value changes.
        gifScaleSlider.value = 30;

        // The same integer arithmetic as in the listener: 1920 × 30 / 100 gives 576 wide.
        int horizontal = Mathf.RoundToInt(Screen.width * save_GifScale / 100);
        int vertical = Mathf.RoundToInt(Screen.height * save_GifScale / 100);
        gifScaleInputField.text = save_GifScale.ToString("F0") + "% (" + horizontal + "x" + vertical + ")";
    }

    public void SetGifDurationDefaultValue()
    {
        save_GifDuration = 5;
        // The slider listener refreshes the estimate once the value changes. 5 seconds at 30%
        // gives a product of 150.
        gifDurationSlider.value = 5;

        gifDurationInputField.text = 5.ToString() + "s";
    }

    public void SetAutoSaveDefaultValue()
    {
        // Index 2 is a 20-minute interval, or 1200 seconds in Update.
        save_AutoSave = 2;
        autoSaveSlider.value = 2;
        Update_AutoSave();
    }
    private void Update_AutoSave()
    {
        // Indices 0–6 map to Disabled, 10, 20, 30, 40 and 50 minutes, and 1 hour. Any other value
        // leaves the text unchanged.
        if (save_AutoSave == 0)
        {
            string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Disabled", "Disabled");
            autoSaveInputField.text = string1;
        }
        else if (save_AutoSave == 1)
        {
            autoSaveInputField.text = 10.ToString() + "mins";
        }
        else if (save_AutoSave == 2)
        {
            autoSaveInputField.text = 20.ToString() + "mins";
        }
        else if (save_AutoSave == 3)
        {
            autoSaveInputField.text = 30.ToString() + "mins";
        }
        else if (save_AutoSave == 4)
        {
            autoSaveInputField.text = 40.ToString() + "mins";
        }
        else if (save_AutoSave == 5)
        {
            autoSaveInputField.text = 50.ToString() + "mins";
        }
        else if (save_AutoSave == 6)
        {
            autoSaveInputField.text = 1.ToString() + "h";
        }
    }

    public void SetBrightnessDefaultValue()
    {
        // Full brightness maps to +0.25 post-exposure.
        save_brightness = 1f;
        brightnessSlider.value = 1f;

        brightnessInputField.text = (save_brightness * 100).ToString("F0") + "%";

        float brightnessValue = Mathf.Lerp(-3f, 0.25f, save_brightness);
        colorAdjustments.postExposure.Override(brightnessValue);
    }

    public void SetMaxCreaturesDefaultValue()
    {
        save_maxCreatures = 15;
        // 0.125 is the slider position that maps back to 15 creatures: 10 + 40 × 0.125.
        maxCreaturesSlider.value = 0.125f;
        maxCreaturesInputField.text = save_maxCreatures.ToString("F0");
    }

    public void SetPixelationDefaultValue()
    {
        save_pixelation = 1f;
        // Full pixelation maps to _PixelSize 650.
        pixelationSlider.value = 1f;

        pixelationInputField.text = (save_pixelation * 100).ToString("F0") + "%";

        pixelationMat.SetFloat("_PixelSize", 5000f - (save_pixelation * 4350f));
    }

    public void SetRenderDistDefaultValue()
    {
        save_renderDist = 1f;
        // Setting the slider to 0.12 fires the listener, which stores 1.04 and shows 104%. The
        // following lines then overwrite both with 1.0 and 100%.
        renderDistSlider.value = 0.12f;

        renderDistInputField.text = (100).ToString("F0") + "%";

        save_renderDist = 1f;
        // 1.0 divided by 5 samples the gradient at 0.2.
        renderDistInputField.textComponent.color = estimatedWeightColor.Evaluate(save_renderDist / 5.0f);
    }

    private void Update_GifEstimatedWeight()
    {
        // Duration times scale picks the band. For example, 5 s at 30% gives 150, which falls in
        // the ~10MB-20MB band.
        float mult = save_GifDuration * save_GifScale;
        string final = "";
        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Estimated Weight:", "Estimated Weight:");

        // Bands are: at most 135, 135–200, 200–300, and above 300. Each upper bound belongs to the
        // lower band.
        if (mult <= 135.0f)
        {
            final = string1 + " " + "~2MB-10MB";
        }
        else if (mult > 135.0f && mult <= 200.0f)
        {
            final = string1 + " " + "~10MB-20MB";
        }
        else if (mult > 200.0f && mult <= 300.0f)
        {
            final = string1 + " " + "~20MB-50MB";
        }
        else if (mult > 300.0f)
        {
            final = string1 + " " + "~50MB-100MB";
        }

        estimatedWeightText.text = final;
        // The colour is sampled at the product over 500. For example, 150 samples 0.3, and
        // products above 500 clamp to the gradient's end.
        estimatedWeightText.color = estimatedWeightColor.Evaluate(mult / 500.0f);
    }

    public void SaveManually()
    {
        // Saves with false as the first argument, then shows the same notification and sound as
        // the timed auto-save.
        SaveDataGarden.instance.SaveData(false, false);

        autoSaveAnim.Play("AutoSave_Show", -1, 0);
        AudioManager2.instance.PlaySound("AutoSaveDone");
    }

    public void Quit()
    {
        print(Time.timeScale);

        // Time scale is restored before the coroutine starts, so its first frames are not frozen.
        Time.timeScale = 1f;

        print(Time.timeScale);

        // The coroutine is started by name, so renaming DelaySceneMain requires changing this
        // string.
        StartCoroutine("DelaySceneMain");

        print(Time.timeScale);
    }

    public void RestoreDefaultSettings()
    {
        // Deletes every PlayerPrefs key for the application, including key bindings. Nothing is
        // written back until SaveOptions runs.
        PlayerPrefs.DeleteAll();

        // These fixed values replace the defaults captured from the camera in Start. The two
        // setters below then apply them.
        mouseSensitivityDefaultValue = 80;
        fovDefaultValue = 100;

        SetMouseSensitivityDefaultValue();
        SetFOVDefaultValue();

        SetVolumeDefaultValue();
        SetVolumeAmbienceDefaultValue();
        SetVolumeMusicDefaultValue();
        SetResolutionDefaultValue();
        SetTargetFPSDefaultValue();
        SetScreenModeDefaultValue();
        SetShadowsDefaultValue();
        SetBloomDefaultValue();
        SetHungerSoundsDefaultValue();
        SetParticlesDestroyDefaultValue();
        SetParticlesAmbientDefaultValue();
        SetInvertMouseXDefaultValue();
        SetInvertMouseYDefaultValue();
        SetFlashingDefaultValue();
        SetCameraShakeDefaultValue();
        SetCameraTiltDefaultValue();
        // The distant islands, hunger and sleep, and auto-save-new-file setters are not part of
        // this sequence.
        SetHoldClickDefaultValue();
        SetClickModeDefaultValue();
        SetPickupAlertsDefaultValue();
        SetCreditsNumberDefaultValue();
        SetItemInHandDefaultValue();
        SetKeyBindingDefaultValue();
        SetGifOpenFolderDefaultValue();
        SetGifScaleDefaultValue();
        SetGifDurationDefaultValue();
        SetAutoSaveDefaultValue();
        SetBrightnessDefaultValue();
        SetMaxCreaturesDefaultValue();
        SetPixelationDefaultValue();
        SetRenderDistDefaultValue();
    }

    /// <summary>
    /// Writes every save_ field under its own key. The keys must match the ones LoadOptions and
    /// Start read.
    /// </summary>
    public void SaveOptions()
    {
        // Store Settings
        // Game
        PlayerPrefs.SetFloat("MouseSensitivity", save_MouseSensitivity);
        // FOV is stored in horizontal degrees and sensitivity as the mapped value, not as slider
        // positions.
        PlayerPrefs.SetFloat("FOV", save_Fov);

        //Audio
        PlayerPrefs.SetFloat("VolSFX", save_VolSFX);
        PlayerPrefs.SetFloat("VolAmbience", save_VolAmbience);
        PlayerPrefs.SetFloat("VolMusic", save_volMusic);

        // Graphics
        PlayerPrefs.SetInt("Resolution", save_resolution);
        PlayerPrefs.SetInt("TargetFPS", save_targetFPS);
        PlayerPrefs.SetInt("ScreenMode", save_screenMode);
        PlayerPrefs.SetInt("Shadows", save_shadows);
        PlayerPrefs.SetInt("Bloom", save_bloom);
        PlayerPrefs.SetInt("HungerSounds", save_hungerSounds);
        PlayerPrefs.SetInt("ParticlesDestroy", save_particlesDestroy);
        PlayerPrefs.SetInt("ParticlesAmbient", save_particlesAmbient);

        // General
        PlayerPrefs.SetInt("InvertMouseX", save_invertMouseX);
        PlayerPrefs.SetInt("InvertMouseY", save_invertMouseY);

        // Accessibility
        PlayerPrefs.SetInt("Flashing", save_flashing);
        PlayerPrefs.SetInt("CameraShake", save_cameraShake);
        PlayerPrefs.SetInt("CameraTilt", save_cameraTilt);
        PlayerPrefs.SetInt("ClickMode", save_ClickMode);

        // UI
        PlayerPrefs.SetInt("PickupAlerts", save_pickupAlerts);
        PlayerPrefs.SetInt("CreditsNumber", save_creditsNumber);
        PlayerPrefs.SetInt("ItemInHand", save_itemInHand);

        // GIF
        PlayerPrefs.SetInt("GifOpenFolder", save_GifOpenFolder);

        PlayerPrefs.SetInt("DistantIslands", save_distantIslands);
        PlayerPrefs.SetInt("ChillMode", save_chillMode);

        // Auto-Save
        PlayerPrefs.SetInt("AutoSaveNewFile", save_autoSaveNewFile);

        // Gif
        PlayerPrefs.SetInt("GifScale", save_GifScale);
        PlayerPrefs.SetInt("GifDuration", save_GifDuration);

        // Auto-Save
        PlayerPrefs.SetInt("AutoSave", save_AutoSave);
        PlayerPrefs.SetFloat("Brightness", save_brightness);

        // GameOnly
        PlayerPrefs.SetInt("MaxCreatures", save_maxCreatures);
        PlayerPrefs.SetFloat("Pixelation", save_pixelation);
        PlayerPrefs.SetFloat("RenderDist", save_renderDist);

        // Key Bindings
        for (int i = 0; i < keyBindingsInSettings.Length; i++)
        {
            if (i == 0) print(keyBindingsInSettings[i].keySaveName);
            // Each binding uses its own keySaveName, so two bindings that share a name overwrite
            // each other's stored key.
            PlayerPrefs.SetInt(keyBindingsInSettings[i].keySaveName, keyBindingsInSettings[i].save_keyValueIndex);
        }

        // Writes the preferences to disk now rather than waiting for application exit.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Writes only the click mode, so it can be saved without writing every other option.
    /// </summary>
    public void SaveOption_ClickMode()
    {
        print(save_ClickMode);
        PlayerPrefs.SetInt("ClickMode", save_ClickMode);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each setting loads its saved value or a fixed default, then refreshes its label and applies
    /// its effect. Assigning slider values also fires their listeners when the value changes.
    /// </summary>
    public void LoadOptions()
    {
        // Update Values

        save_Fov = PlayerPrefs.HasKey("FOV") ? PlayerPrefs.GetFloat("FOV") : fovDefaultValue;
        cameraController.SetDefaultFOV(Camera.HorizontalToVerticalFieldOfView(save_Fov, cameraController.GetCamera().aspect));
        float fovValueSliderVal = (save_Fov - fovMinValue) / (fovMaxValue - fovMinValue);
        fovSlider.value = fovValueSliderVal;
        fovInputField.text = save_Fov.ToString("F0");


        save_MouseSensitivity = PlayerPrefs.HasKey("MouseSensitivity") ? PlayerPrefs.GetFloat("MouseSensitivity") : mouseSensitivityDefaultValue;
        float sensitivityValueSliderVal = (save_MouseSensitivity - mouseSensitivityMinValue) / (mouseSensitivityMaxValue - mouseSensitivityMinValue);
        cameraController.SetCameraSpeed(save_MouseSensitivity);
        mouseSensitivitySlider.value = sensitivityValueSliderVal;
        mouseSensitivityInputField.text = save_MouseSensitivity.ToString("F0");


        // The mixer is set directly first. Assigning the slider afterwards re-runs the listener
        // with the same level.
        save_VolSFX = PlayerPrefs.HasKey("VolSFX") ? PlayerPrefs.GetFloat("VolSFX") : 0.5f;
        audioMixer.audioMixer.SetFloat("Volume_SFX", Mathf.Log10(save_VolSFX) * 20);
        volume_sfxInputField.text = (save_VolSFX * 100).ToString("F0");
        volume_sfxSlider.value = save_VolSFX;

        save_VolAmbience = PlayerPrefs.HasKey("VolAmbience") ? PlayerPrefs.GetFloat("VolAmbience") : 0.5f;
        audioMixer.audioMixer.SetFloat("Volume_Ambience", Mathf.Log10(save_VolAmbience) * 20);
        volume_ambienceInputField.text = (save_VolAmbience * 100).ToString("F0");
        volume_ambienceSlider.value = save_VolAmbience;

        save_volMusic = PlayerPrefs.HasKey("VolMusic") ? PlayerPrefs.GetFloat("VolMusic") : 0.5f;
        audioMixer.audioMixer.SetFloat("Volume_Music", Mathf.Log10(save_volMusic) * 20);
        volume_MusicInputField.text = (save_volMusic * 100).ToString("F0");
        volume_MusicSlider.value = save_volMusic;


        save_targetFPS = PlayerPrefs.HasKey("TargetFPS") ? PlayerPrefs.GetInt("TargetFPS") : 0;
        Update_TargetFPS();


        save_resolution = PlayerPrefs.HasKey("Resolution") ? PlayerPrefs.GetInt("Resolution") : 0;
        // Relies on the resolution index being valid for the current resolutions array.
        Update_Resolution();


        save_screenMode = PlayerPrefs.HasKey("ScreenMode") ? PlayerPrefs.GetInt("ScreenMode") : 0;
        Update_ScreenMode();


        save_shadows = PlayerPrefs.HasKey("Shadows") ? PlayerPrefs.GetInt("Shadows") : 1;
        Update_Shadows();


        save_bloom = PlayerPrefs.HasKey("Bloom") ? PlayerPrefs.GetInt("Bloom") : 1;
        Update_Bloom();


        save_hungerSounds = PlayerPrefs.HasKey("HungerSounds") ? PlayerPrefs.GetInt("HungerSounds") : 1;
        Update_HungerSounds();


        save_particlesDestroy = PlayerPrefs.HasKey("ParticlesDestroy") ? PlayerPrefs.GetInt("ParticlesDestroy") : 1;
        Update_ParticlesDestroy();


        save_particlesAmbient = PlayerPrefs.HasKey("ParticlesAmbient") ? PlayerPrefs.GetInt("ParticlesAmbient") : 1;
        Update_ParticlesAmbient();


        save_invertMouseX = PlayerPrefs.HasKey("InvertMouseX") ? PlayerPrefs.GetInt("InvertMouseX") : -1;
        Update_InvertMouseX();


        save_invertMouseY = PlayerPrefs.HasKey("InvertMouseY") ? PlayerPrefs.GetInt("InvertMouseY") : -1;
        Update_InvertMouseY();


        save_flashing = PlayerPrefs.HasKey("Flashing") ? PlayerPrefs.GetInt("Flashing") : 1;
        Update_Flashing();


        save_cameraShake = PlayerPrefs.HasKey("CameraShake") ? PlayerPrefs.GetInt("CameraShake") : 1;
        Update_CameraShake();


        save_cameraTilt = PlayerPrefs.HasKey("CameraTilt") ? PlayerPrefs.GetInt("CameraTilt") : 1;
        Update_CameraTilt();


        save_ClickMode = PlayerPrefs.HasKey("ClickMode") ? PlayerPrefs.GetInt("ClickMode") : -1;
        Update_ClickMode();


        save_pickupAlerts = PlayerPrefs.HasKey("PickupAlerts") ? PlayerPrefs.GetInt("PickupAlerts") : 1;
        Update_PickupAlerts();


        save_creditsNumber = PlayerPrefs.HasKey("CreditsNumber") ? PlayerPrefs.GetInt("CreditsNumber") : 1;
        Update_CreditsNumber();

        save_itemInHand = PlayerPrefs.HasKey("ItemInHand") ? PlayerPrefs.GetInt("ItemInHand") : -1;
        Update_ItemInHand();


        save_GifOpenFolder = PlayerPrefs.HasKey("GifOpenFolder") ? PlayerPrefs.GetInt("GifOpenFolder") : 1;
        Update_GifOpenFolder();


        save_distantIslands = PlayerPrefs.HasKey("DistantIslands") ? PlayerPrefs.GetInt("DistantIslands") : 1;
        Update_DistantIslands();

        save_chillMode = PlayerPrefs.HasKey("ChillMode") ? PlayerPrefs.GetInt("ChillMode") : -1;
        Update_ChillMode();


        save_autoSaveNewFile = PlayerPrefs.HasKey("AutoSaveNewFile") ? PlayerPrefs.GetInt("AutoSaveNewFile") : 1;
        Update_AutoSaveNewFile();


        for (int i = 0; i < keyBindingsInSettings.Length; i++)
        {
            if (i == 0) print(keyBindingsInSettings[i].keySaveName);
            // Unsaved bindings fall back to their defaults. Update_KeyBindings then pushes all of
            // them into CharacterInput together.
            keyBindingsInSettings[i].save_keyValueIndex = PlayerPrefs.HasKey(keyBindingsInSettings[i].keySaveName) ? PlayerPrefs.GetInt(keyBindingsInSettings[i].keySaveName) : keyBindingsInSettings[i].defaultKeyValueIndex;
        }
        Update_KeyBindings();

        save_GifScale = PlayerPrefs.HasKey("GifScale") ? PlayerPrefs.GetInt("GifScale") : 30;
        // Scale is restored before duration, so the size estimate is recomputed again when the
        // duration slider is set.
        gifScaleSlider.value = save_GifScale;

        int horizontal = Mathf.RoundToInt(Screen.width * save_GifScale / 100);
        int vertical = Mathf.RoundToInt(Screen.height * save_GifScale / 100);
        gifScaleInputField.text = save_GifScale.ToString("F0") + "% (" + horizontal + "x" + vertical + ")";


        save_GifDuration = PlayerPrefs.HasKey("GifDuration") ? PlayerPrefs.GetInt("GifDuration") : 5;
        gifDurationSlider.value = save_GifDuration;
        gifDurationInputField.text = save_GifDuration.ToString("F0") + "s";

        save_AutoSave = PlayerPrefs.HasKey("AutoSave") ? PlayerPrefs.GetInt("AutoSave") : 2;
        autoSaveSlider.value = save_AutoSave;
        // Update_AutoSave replaces this text with its label for values 0 to 6.
        autoSaveInputField.text = save_AutoSave.ToString("F0") + "s";
        Update_AutoSave();


        save_brightness = PlayerPrefs.HasKey("Brightness") ? PlayerPrefs.GetFloat("Brightness") : 1f;
        // Exposure is applied only through the slider listener, which runs when the assigned value
        // differs from the slider's current one.
        brightnessSlider.value = save_brightness;
        brightnessInputField.text = (save_brightness * 100).ToString("F0") + "%";

        save_maxCreatures = PlayerPrefs.HasKey("MaxCreatures") ? PlayerPrefs.GetInt("MaxCreatures") : 15;
        // Inverts the creature mapping. For example, 15 gives (15 - 10) / 40 = 0.125.
        maxCreaturesSlider.value = (save_maxCreatures - 10) / 40f;
        maxCreaturesInputField.text = save_maxCreatures.ToString("F0");

        save_pixelation = PlayerPrefs.HasKey("Pixelation") ? PlayerPrefs.GetFloat("Pixelation") : 1f;
        pixelationSlider.value = save_pixelation;

        pixelationInputField.text = (save_pixelation * 100).ToString("F0") + "%";

        // The shader value is set directly as well as through the slider, so it is applied even
        // when the slider value does not change.
        pixelationMat.SetFloat("_PixelSize", 5000f - (save_pixelation * 4350f));

        // Setting the slider fires its listener, which sets save_renderDist to 1.04 and raises
        // renderDistChanged. The saved value then overwrites the multiplier, and the raised flag
        // makes the next unpause apply it to the LOD groups.
        renderDistSlider.value = 0.12f;

        save_renderDist = PlayerPrefs.HasKey("RenderDist") ? PlayerPrefs.GetFloat("RenderDist") : 1f;

        renderDistInputField.text = (save_renderDist * 100).ToString("F0") + "%";
        renderDistInputField.textComponent.color = estimatedWeightColor.Evaluate(save_renderDist / 5.0f);

    }

    /// <summary>
    /// Runs the quit-to-menu sequence over several frames. UI is hidden and a screenshot is
    /// requested, one frame passes before the loading screen appears, and more frames pass before
    /// the game is saved and the menu scene loads.
    /// </summary>
    private IEnumerator DelaySceneMain()
    {

        NoUIMode.instance.ToggleOffCanvas();
        SaveDataGarden.instance.TakeScreenShot();
        yield return null;

        LoadingScreenBG.instance.State(true);

        print(Time.timeScale);
        yield return null;
        print(Time.timeScale);
        // WaitForSecondsRealtime ignores timeScale, so this wait ends even though pausing has
        // frozen game time.
        yield return new WaitForSecondsRealtime(0.3f);
        print(Time.timeScale);
        Time.timeScale = 1f;

        // Build items are returned to the player before SaveData, so the save includes them in the
        // inventory.
        PlayerGardenInventory.instance.ReturnBuildItemsToPlayer();

        SaveDataGarden.instance.SaveData(false, false);

        SceneManager.LoadScene("Scene_MainMenu");
    }

    /// <summary>
    /// Switches the settings screen to category _index. It must be a valid index in both
    /// settingsCategories and settingCategoryChangeList.
    /// </summary>
    public void SetSortIndex(int _index)
    {
        AudioManager2.instance.PlaySound("Inv_ChangeCategory");
        currSettingCat = _index;

        // All tabs are reset first so that only the chosen one ends up Selected.
        for (int i = 0; i < settingCategoryChangeList.Length; i++)
        {
            settingCategoryChangeList[i].slotState = UI_SettingChangeCat.State.Normal;
        }

        string string1 = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/" + settingsCategories[currSettingCat].settingCatName, settingsCategories[currSettingCat].settingCatName);
        settingCatNameText.text = string1;

        settingCategoryChangeList[currSettingCat].slotState = UI_SettingChangeCat.State.Selected;

        // All category groups are hidden before the chosen one is shown, so exactly one stays
        // visible.
        for (int i = 0; i < settingsCategories.Length; i++)
        {
            settingsCategories[i].settingGroup.SetActive(false);
        }

        settingsCategories[currSettingCat].settingGroup.SetActive(true);
    }


    /// <summary>
    /// Pairs a category's localization name with the group shown when that category is selected.
    /// </summary>
    [System.Serializable]
    public class SettingsCategory
    {
        public string settingCatName;
        public GameObject settingGroup;
    }

    /// <summary>
    /// One selectable screen size. Update_Resolution passes both values to Screen.SetResolution.
    /// </summary>
    [System.Serializable]
    public class ResolutionItem
    {
        public int horizontal;
        public int vertical;
    }

    /// <summary>
    /// One rebindable action. save_keyValueIndex and defaultKeyValueIndex hold KeyCode integers,
    /// keySaveName is the PlayerPrefs key, and keyTittleName is the localization term under
    /// OptionsMenu.
    /// </summary>
    [System.Serializable]
    public class KeyBindingSetting
    {
        public string keyTittleName;
        public string keySaveName = "Key_Left";
        public TextMeshProUGUI keyText;
        public int defaultKeyValueIndex;
        public int save_keyValueIndex;
    }
}

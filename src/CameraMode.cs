/*
 * Runs a free-flying photo mode for a first-person game, entered and left with the "Photo Mode"
 * key while no other menu is open. Entering freezes time, detaches player rotation, hides gameplay
 * UI and records the FOV, exposure and bloom so CloseMenu can restore them. Each frame in photo
 * mode, Update moves camToMove from input with smoothed, unscaled-time velocity and rotates it
 * through cameraController while the settings panel is hidden. Sliders set in Start map a 0–1
 * value onto speed, acceleration, FOV, mouse smoothing, exposure and bloom, and CapturePhoto
 * renders myCamera into a texture and writes it under the persistent data folder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using TelviVel.FirstPersonController;
using UnityEngine.UI;
using TMPro;
using System;

public class CameraMode : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one other scripts reach.
    /// </summary>
    public static CameraMode instance;

    public GameObject[] UItoHide;

    public Transform camToMove;
    public Camera myCamera;
    [Space]
    public Vector3 velocity;
    public Vector2 mouseVelocity;
    private float cameraHorizontal;
    private float cameraVertical;

    public CameraInput cameraInput;
    public CameraController cameraController;

    public bool pauseGameInCameraMode;
    public bool showCameraModeUI;
    public GameObject cameraModePanel;
    public GameObject pauseIcon;

    public float movementSpeed = 5.0f;   
    public float acceleration = 2.0f;
    public float speedMaxValue = 20;
    public float speedMinValue = 1;
    public float accelerationMaxValue = 10;

    [Space]
    [Header("FLY SPEED")]
    public Slider speedSlider;
    public TextMeshProUGUI effect_speedText;
    [Space]
    [Header("FLY ACCELERATION")]
    public Slider accelerationSlider;
    public TextMeshProUGUI effect_accelerationText;
    public float accelerationMinValue;
    
    public Volume postProcessVolume_Game;
    private ColorAdjustments colorAdjustments;
    private Bloom bloomIntensity;

    [Space]
    [Header("FILTER")]
    public int currFilter;
    public VolumeProfile[] volumeEffectsList;
    public TextMeshProUGUI filterNameText;

    public float fovMaxValue = 100;
    public float fovMinValue = 60;

    [Space]
    [Header("FOV")]
    public Slider fovSlider;
    public TextMeshProUGUI effect_fovText;
    /// <summary>
    /// Horizontal FOV chosen in photo mode; it survives between openings and is reapplied on each
    /// entry.
    /// </summary>
    private float save_cameraModeFov;
    /// <summary>
    /// FOV of myCamera just before entering photo mode, written back in CloseMenu.
    /// </summary>
    private float save_OldFov;

    [Space]
    [Header("SMOOTH MOUSE")]
    public bool smoothMouseToggle;
    public TextMeshProUGUI smoothMouseToggleText;
    public Slider smoothMouseSlider;
    public TextMeshProUGUI smoothMouseText;
    public float smoothMouse;
    public float smoothMouseMinValue;
    public float smoothMouseMaxValue = 10;

    [Space]

    [Header("BRIGHTNESS")]
    public Slider brightnessSlider;
    public TextMeshProUGUI brightnessInputField;
    /// <summary>
    /// Exposure and bloom read on entry so CloseMenu can override the default profile back to them.
    /// </summary>
    private float oldbrightness;

    [Space]
    [Header("BLOOM INTENSITY")]
    public Slider bloomIntensitySlider;
    public TextMeshProUGUI bloomIntensityInputField;
    private float oldbloomIntensity;

    [Space]
    public bool firstTimeOpenCameraMode = true;   
    
    /// <summary>
    /// Smoothed look speeds used only when smoothMouseToggle is on; they persist across frames so
    /// rotation eases toward the input.
    /// </summary>
    float currentHorizontalSpeed = 0;
    float currentVerticalSpeed = 0;
    
    private void Awake() {
        instance = this;
    }
    
    void Start()
    {
        speedSlider.onValueChanged.AddListener((x) =>
        {
            // Maps slider 0–1 linearly onto speedMinValue..speedMaxValue; with the defaults, x =
            // 0.5 gives 19 * 0.5 + 1 = 10.5.
            movementSpeed = (speedMaxValue - speedMinValue) * x + speedMinValue;
            string speedWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Speed", "Speed");
            effect_speedText.text = speedWord + ": " + movementSpeed.ToString("F1");
        });
        
        accelerationSlider.onValueChanged.AddListener((x) =>
        {
            acceleration = (accelerationMaxValue - accelerationMinValue) * x + accelerationMinValue;
            string accelWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Speed Acceleration", "Speed Acceleration");
            effect_accelerationText.text = accelWord + ": " + acceleration.ToString("F1");
        });
        
        fovSlider.onValueChanged.AddListener((x) =>
        {
            // The slider picks a horizontal FOV between fovMinValue and fovMaxValue (0.5 gives 80
            // with the defaults), which is converted to vertical using the camera's aspect, since
            // SetDefaultFOV receives the converted value.
            save_cameraModeFov = (fovMaxValue - fovMinValue) * x + fovMinValue;
            cameraController.SetDefaultFOV(Camera.HorizontalToVerticalFieldOfView(save_cameraModeFov, cameraController.GetCamera().aspect));
            string fovWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/FOV", "FOV");
            effect_fovText.text = fovWord + ": " + save_cameraModeFov.ToString("F0");
        });
        
        smoothMouseSlider.onValueChanged.AddListener((x) =>
        {
            float visualSliderValue = (smoothMouseMaxValue - smoothMouseMinValue) * x + smoothMouseMinValue;
            string smoothWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Mouse Acceleration", "Mouse Acceleration");
            smoothMouseText.text = smoothWord + ": " + visualSliderValue.ToString("F1");
            
            // Same value as visualSliderValue, since both interpolate min to max by x; it is used
            // both as a multiplier on look input and as the easing rate in Update.
            float smoothMouseValue = Mathf.Lerp(smoothMouseMinValue, smoothMouseMaxValue, x);
            smoothMouse = smoothMouseValue;
        });
        
        // This holds the component from the profile on the volume at Start. It is fetched again
        // whenever the profile is swapped.
        postProcessVolume_Game.profile.TryGet(out colorAdjustments);
        brightnessSlider.onValueChanged.AddListener((x) =>
        {
            float brightnessValue = x;

            string brightnessWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Brightness", "Brightness");
            brightnessInputField.text = brightnessWord + ": " + (brightnessValue * 100).ToString("F0") + "%";

            // Slider 0 gives −3 post-exposure, 1 gives 0.25, and 0.5 gives −1.375; the label shows
            // the raw slider as a percentage instead.
            float brightnessValueFinal = Mathf.Lerp(-3, 0.25f, brightnessValue);

            colorAdjustments.postExposure.Override(brightnessValueFinal);
        });

        postProcessVolume_Game.profile.TryGet(out bloomIntensity);
        bloomIntensitySlider.onValueChanged.AddListener((x) =>
        {
            float bloomIntensityValue = x;
            // Bloom runs 0 to 10, so slider 0.3 gives intensity 3; ToggleCameraMode_On inverts
            // this by dividing by 10.
            float bloomIntensityFinal = Mathf.Lerp(0, 10, bloomIntensityValue);
            string bloomWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Bloom Intensity", "Bloom Intensity");
            bloomIntensityInputField.text = bloomWord + ": " + bloomIntensityFinal.ToString("F2");

            bloomIntensity.intensity.Override(bloomIntensityFinal);
        });
    }

    // Update is called once per frame
    void Update()
    {
        // The same key opens photo mode only when no menu is active (inMenu −1) and closes it only
        // from photo mode (20); any other menu ignores it.
        if (CharacterInput.instance.GetKeyState_Down("Photo Mode")) {
            if (PlayerGarden.instance.inMenu == -1)
                ToggleCameraMode_On();
            else if (PlayerGarden.instance.inMenu == 20)
                CloseMenu();
        }
        
        // Everything below runs only while photo mode is active.
        if (PlayerGarden.instance.inMenu == 20) {
            float x = 0;
            float z = 0;
            float y = 0;

            // If both keys of a pair are held, the first checked (Up, Left, Jump) wins instead of
            // cancelling out.
            if (CharacterInput.instance.GetKeyState_Pressed("Up")){
                z = 1;
            }
            else if (CharacterInput.instance.GetKeyState_Pressed("Down"))
            {
                z = -1;
            }
            else z = 0;

            if (CharacterInput.instance.GetKeyState_Pressed("Left"))
            {
                x = -1;
            }
            else if (CharacterInput.instance.GetKeyState_Pressed("Right"))
            {
                x = 1;
            }
            else x = 0;
            
            if (CharacterInput.instance.GetKeyState_Pressed("Jump"))
            {
                y = 1;
            }
            else if (CharacterInput.instance.GetKeyState_Pressed("Down (Photo Mode)"))
            {
                y = -1;
            }
            else y = 0;

            Vector3 direction = new Vector3(x, y, z);
            // Normalizing keeps diagonals from being faster: (1, 0, 1) becomes about (0.707, 0,
            // 0.707). A zero vector stays zero, so releasing all keys targets a stop.
            direction.Normalize();

            // Calculate target velocity based on input and speed
            Vector3 targetVelocity = direction * movementSpeed;

            // Smoothly adjust velocity towards the target velocity
            velocity = Vector3.Lerp(velocity, targetVelocity, Time.unscaledDeltaTime * acceleration);

            // Apply movement
            camToMove.Translate(velocity * Time.unscaledDeltaTime);
            // Clamping after the move bounds the velocity that feeds next frame's lerp when
            // movementSpeed has been lowered.
            velocity = Vector3.ClampMagnitude(velocity, movementSpeed);

            if (CharacterInput.instance.GetKeyState_Down("Hide UI Photo Mode"))
            {
                showCameraModeUI = !showCameraModeUI;
                // Showing the panel frees the cursor for the sliders; hiding it locks the cursor,
                // and only then does mouse look run below.
                if (showCameraModeUI)
                {
                    cameraModePanel.SetActive(true);
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                }
                else
                {
                    cameraModePanel.SetActive(false);
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                }
            }

            if (CharacterInput.instance.GetKeyState_Down("Pause Photo Mode"))
            {
                pauseGameInCameraMode = !pauseGameInCameraMode;
                if (pauseGameInCameraMode)
                {
                    // Pausing sets the global time scale, so gameplay stops while camera flight
                    // and easing keep using unscaled time.
                    Time.timeScale = 0;
                    pauseIcon.SetActive(true);
                }
                else
                {
                    Time.timeScale = 1;
                    pauseIcon.SetActive(false);
                }
            }
            
            // Mouse look is skipped while the panel is visible so moving the cursor over the UI
            // does not turn the camera.
            if (!showCameraModeUI)
            { 
                
                if (smoothMouseToggle) {
                    cameraHorizontal = cameraInput.GetHorizontalUnscale();
                    cameraVertical = cameraInput.GetVerticalUnscale();
                    float targetSpeedX = cameraHorizontal * smoothMouse;
                    float targetSpeedY = cameraVertical * smoothMouse;

                    // Lerp rate and target both scale with smoothMouse; at 10 and 60 fps each
                    // frame moves about a sixth of the way to ten times the raw input.
                    currentHorizontalSpeed = Mathf.Lerp(currentHorizontalSpeed, targetSpeedX, Time.unscaledDeltaTime * smoothMouse);
                    currentVerticalSpeed = Mathf.Lerp(currentVerticalSpeed, targetSpeedY, Time.unscaledDeltaTime * smoothMouse);

                    cameraController.RotateCameraInCameraMode(currentHorizontalSpeed, currentVerticalSpeed, Time.unscaledDeltaTime, camToMove);
                }
                else
                {
                    cameraHorizontal = cameraInput.GetHorizontalUnscale();
                    cameraVertical = cameraInput.GetVerticalUnscale();
                    cameraController.RotateCameraInCameraMode(cameraHorizontal, cameraVertical, Time.unscaledDeltaTime, camToMove);
                }
            }
            
            if (CharacterInput.instance.GetKeyState_Down("Take Screenshot")) {

                TakeScreenshot();
                AudioManager2.instance.PlaySound("Click");
            }
        }
    }

    void TakeScreenshot()
    {
        // Started by name, so it can be stopped by the same string.
        StartCoroutine("CapturePhoto");
    }

    IEnumerator CapturePhoto()
    {

        // UI is hidden before waiting for end of frame so the frame being captured has no canvas
        // drawn.
        NoUIMode.instance.hideCanvas = true;

        NoUIMode.instance.canvasToToggle.enabled = false;
        NoUIMode.instance.gameCanvasGO.SetActive(false);

        yield return new WaitForEndOfFrame();
        string screenshotSaveDirectory = checkSaveDirectory();
        // Date and time parts use ToString without padding, so single-digit months, days, hours,
        // minutes and seconds appear as one digit.
        string screenshotFile = screenshotSaveDirectory + "Outpath Screenshot - " + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString() + " - " + DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString() + ".jpg";

        int width = Screen.width;
        int height = Screen.height;

        // myCamera renders into an off-screen texture at screen size, and ReadPixels copies from
        // whichever RenderTexture is active, so the target and active texture must be set before
        // reading.
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        myCamera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        myCamera.Render();
        RenderTexture.active = rt;

        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        // Both references are cleared before the texture is destroyed so neither the camera nor
        // the active slot points at a released object.
        myCamera.targetTexture = null;
        RenderTexture.active = null;
        DestroyImmediate(rt);

        byte[] bytes = screenShot.EncodeToPNG();
        System.IO.File.WriteAllBytes(screenshotFile, bytes);

        Debug.Log("Screenshot saved to: " + screenshotFile);


        // Opens the screenshot folder after saving.
        Process.Start(screenshotSaveDirectory);

        // UI is restored only after the write, so the canvas stays hidden if anything above
        // throws.
        NoUIMode.instance.hideCanvas = false;

        NoUIMode.instance.canvasToToggle.enabled = true;
        NoUIMode.instance.gameCanvasGO.SetActive(true);
    }

    string checkSaveDirectory()
    {
        // Ensures the folder exists before the file write, since WriteAllBytes does not create
        // directories.
        var saveDirectory = getSaveDirectory();
        if (!System.IO.Directory.Exists(saveDirectory))
        {
            System.IO.Directory.CreateDirectory(saveDirectory);
        }
        return saveDirectory;
    }

    public string getSaveDirectory()
    {
        string screenshotSaveDirectory = "Screenshots";
        // Trailing slash lets callers append a file name directly.
        return Application.persistentDataPath + "/" + screenshotSaveDirectory + "/";
    }

    public void ToggleCameraMode_On()
    {
        InteractManager.instance.ToggleInteractGroup(false);

        // Rotations are reset so photo mode starts looking straight along the player's body, and
        // player rotation is disabled so the same input only drives camToMove.
        FirstPersonController.instance.transform.localRotation = Quaternion.identity;
        cameraController.transform.localRotation = Quaternion.identity;

        FirstPersonController.instance.enableCameraRotation = false;

        // inMenu 20 marks photo mode; Update and the Photo Mode key both test this value.
        PlayerGarden.instance.inMenu = 20;
        PlayerGardenInventory.instance.ResetItemInHand();
        InventoryManager.instance.HideBars();

        

        // Photo mode always opens paused with the panel shown and cursor free, regardless of the
        // previous session's toggles.
        Time.timeScale = 0;
        pauseIcon.SetActive(true);
        pauseGameInCameraMode = true;
        showCameraModeUI = true;

        cameraModePanel.SetActive(true);

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        cameraHorizontal = cameraInput.GetHorizontalUnscale();
        cameraVertical = cameraInput.GetVerticalUnscale();
        // One rotation call right after the reset, using current input with unscaled delta time.
        cameraController.RotateCameraInCameraMode(cameraHorizontal, cameraVertical, Time.unscaledDeltaTime, camToMove);
    
        for(int i = 0;i < UItoHide.Length; i++)
        {
            UItoHide[i].SetActive(false);
        }

        // These are read before the profile swap below, so they capture the values of the profile
        // in use outside photo mode.
        save_OldFov = myCamera.fieldOfView;
        oldbrightness = colorAdjustments.postExposure.value;
        oldbloomIntensity = bloomIntensity.intensity.value;
        
        // Setting a slider's value runs its Start listener when the value changes, so these
        // assignments can also recompute movementSpeed, acceleration and the FOV.
        if (firstTimeOpenCameraMode) {
            speedSlider.value = movementSpeed / speedMaxValue;
            string speedWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Speed", "Speed");
            effect_speedText.text = speedWord + ": " + movementSpeed.ToString("F1");
            
            accelerationSlider.value = acceleration / accelerationMaxValue;
            string accelWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Speed Acceleration", "Speed Acceleration");
            effect_accelerationText.text = accelWord + ": " + acceleration.ToString("F1");

            // Inverse of the FOV slider mapping: a saved FOV of 80 with range 60–100 gives 0.5.
            var sliderValue = (PauseUI.instance.save_Fov - fovMinValue) / (fovMaxValue - fovMinValue);
            print(sliderValue);
            fovSlider.value = sliderValue;

            save_cameraModeFov = PauseUI.instance.save_Fov;

            string fovWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/FOV", "FOV");
            effect_fovText.text = fovWord + ": " + save_cameraModeFov.ToString("F0");

            string toggleWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Toggle Mouse Acceleration", "Toggle Mouse Acceleration");
            string offWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");
            smoothMouseToggleText.text = toggleWord + ": <color=red>" + offWord + "</color>";

            // Smoothing starts at its maximum with the toggle shown as off, matching
            // smoothMouseSlider at 1.
            smoothMouse = smoothMouseMaxValue;
            string smoothWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Mouse Acceleration", "Mouse Acceleration");
            smoothMouseText.text = smoothWord + ": " + smoothMouseMaxValue.ToString("F1");
            smoothMouseSlider.value = 1f;

            brightnessSlider.value = PauseUI.instance.save_brightness;
            string brightnessWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Brightness", "Brightness");
            brightnessInputField.text = brightnessWord + ": " + (PauseUI.instance.save_brightness * 100).ToString("F0") + "%";

            // Divides by 10 to undo the 0–10 bloom mapping, so an intensity of 2.5 puts the slider
            // at 0.25.
            bloomIntensitySlider.value = oldbloomIntensity / 10;
            string bloomWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Bloom Intensity", "Bloom Intensity");
            bloomIntensityInputField.text = bloomWord + ": " + oldbloomIntensity.ToString("F2");
        }

        // Reapplied on every entry because CloseMenu returns the camera to save_OldFov.
        cameraController.SetDefaultFOV(Camera.HorizontalToVerticalFieldOfView(save_cameraModeFov, cameraController.GetCamera().aspect));

        // After swapping profiles the cached components must be fetched again; otherwise the
        // sliders would keep editing the previous profile.
        postProcessVolume_Game.profile = volumeEffectsList[currFilter];
        postProcessVolume_Game.profile.TryGet(out colorAdjustments);
        postProcessVolume_Game.profile.TryGet(out bloomIntensity);
        // Filter 0 is labelled by word and others by their index.
        if (currFilter == 0) {
            string filterWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Filter", "Filter");
            string defaultWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Default", "Default");
            filterNameText.text = filterWord + ": " + defaultWord;
        }
        else {
            string filterWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Filter", "Filter");
            filterNameText.text = filterWord + ": " + currFilter.ToString();
        }

        firstTimeOpenCameraMode = false;
    }

    public void CloseMenu()
    {
        // Resetting the local pose returns the camera to its spot relative to its parent.
        camToMove.localPosition = Vector3.zero;
        camToMove.localRotation = Quaternion.identity;

        InventoryManager.instance.ShowCurrentBar();

        InteractManager.instance.ToggleInteractGroup(true);

        cameraModePanel.SetActive(false);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        FirstPersonController.instance.enableCameraRotation = true;

        // Unpauses regardless of the pause toggle, since photo mode may have been closed while
        // paused.
        Time.timeScale = 1;

        pauseIcon.SetActive(false);

        PlayerGarden.instance.inMenu = -1;

        // Returns to profile 0 and re-fetches its components before the overrides below, so the
        // saved exposure and bloom land on the profile left active.
        postProcessVolume_Game.profile = volumeEffectsList[0];
        postProcessVolume_Game.profile.TryGet(out colorAdjustments);
        postProcessVolume_Game.profile.TryGet(out bloomIntensity);

        for (int i = 0; i < UItoHide.Length; i++)
        {
            UItoHide[i].SetActive(true);
        }


        // Sets the field of view on the camera directly, not through cameraController.
        myCamera.fieldOfView = save_OldFov;
        colorAdjustments.postExposure.Override(oldbrightness);

        bloomIntensity.intensity.Override(oldbloomIntensity);
    }

    public void ChangeCameraFilter()
    {
        // Cycles through volumeEffectsList, wrapping from the last profile back to 0.
        currFilter++;

        if(currFilter >= volumeEffectsList.Length)
        {
            currFilter = 0;
        }

        // The active profile becomes the shared asset at this index, so exposure and bloom
        // overrides made afterward go to that asset.
        postProcessVolume_Game.profile = volumeEffectsList[currFilter];
        postProcessVolume_Game.profile.TryGet(out colorAdjustments);
        postProcessVolume_Game.profile.TryGet(out bloomIntensity);
        
        if (currFilter == 0) {
            string filterWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Filter", "Filter");
            string defaultWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Default", "Default");
            filterNameText.text = filterWord + ": " + defaultWord;
        }
        else {
            string filterWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Filter", "Filter");
            filterNameText.text = filterWord + ": " + currFilter.ToString();
        }
    }

    public void ToggleSmoothMouse()
    {
        // Flips the flag Update reads to choose smoothed or direct look, then refreshes the label
        // with a green On or red Off.
        smoothMouseToggle = !smoothMouseToggle;
        if(smoothMouseToggle) {
            string toggleWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Toggle Mouse Acceleration", "Toggle Mouse Acceleration");
            string onWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/On", "On");
            smoothMouseToggleText.text = toggleWord + ": <color=green>" + onWord + "</color>";
        }
        else {
            string toggleWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Toggle Mouse Acceleration", "Toggle Mouse Acceleration");
            string offWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/Off", "Off");
            smoothMouseToggleText.text = toggleWord + ": <color=red>" + offWord + "</color>";
        }
    }  
}

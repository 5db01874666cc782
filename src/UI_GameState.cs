/*
 * Controls the game's top-level UI state. SetGameState sets the cursor, player controller, menu
 * camera, terrain, time scale and animator clip for each of the main menu, starting-item, in-game,
 * pause and management states. Update handles the pause key, saving the current state on pause and
 * choosing the state to return to on resume. It also runs the load-screen fade, which enters
 * InGame once start has been held for two seconds with an item in hand. Coroutines sequence the
 * end-of-day change to the next dungeon level and the start of a new night. Other scripts reach it
 * through the static instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_GameState : MonoBehaviour
{
    /// <summary>
    /// Set to the UI_GameState that last ran Awake; other scripts use it as the game-state
    /// controller.
    /// </summary>
    public static UI_GameState instance;

    public RectTransform selectedPoint;

    public GameObject mainMenuTerrain;

    public enum GameState { MainMenu, StartingItem ,InGame, IsPause, Management, Inventory };

    /// <summary>
    /// Flipped by the pause key. gameState alone can't serve, because resuming overwrites it with a
    /// newly chosen state.
    /// </summary>
    bool isPaused;
    /// <summary>
    /// Remembered on pausing so that resuming can tell whether to return to Management.
    /// </summary>
    GameState stateBeforePause;
    public GameState gameState;

    public Transform[] optionsButtonTransArray;

    public Animator anim;

    public MainMenuCamRotation mainMenuCamRotation;

    public bool startDungeon;
    /// <summary>
    /// Seconds of load fade, held between 0 and 2; the load canvas alpha is this value divided by
    /// 2.
    /// </summary>
    float startDungeonTimer;
    /// <summary>
    /// Ensures the finished fade switches to InGame only once.
    /// </summary>
    bool spawnDungeonOnetime;

    public CanvasGroup loadScreenCanvas;

    public Image handItemIconImage;
    public TextMeshProUGUI handItemNameText;
    public TextMeshProUGUI handItemDescText;

    public Animator dayFinishedAnim;

    public TextMeshProUGUI nextDayText;
    public TextMeshProUGUI currentDayText;

    public Sprite trans;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Applies the state set in the Inspector so the scene starts consistent with it.
        SetGameState(gameState);
    }

    // Update is called once per frame
    void Update()
    {
        // Eases the highlight marker toward 66 units left of whichever option button it was last
        // parented to. The deltaTime factor closes most of the gap within a few frames.
        selectedPoint.localPosition = Vector3.Lerp(selectedPoint.localPosition, Vector3.zero + new Vector3(-66f, 0f, 0f), Time.deltaTime * 20f);

        if (CharacterInput.instance.GetKeyState_Down("Pause Menu"))
        {
            // The main menu ignores the pause key.
            if(gameState != GameState.MainMenu)
            {
                isPaused = !isPaused;

                if (isPaused)
                {
                    stateBeforePause = gameState;
                    gameState = GameState.IsPause;
                    anim.Play("InPause");

                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;

                    PlayerMovement.instance.cc.enabled = false;
                    PlayerMovement.instance.enabled = false;

                    mainMenuCamRotation.SetNewStartPos();
                    mainMenuCamRotation.enabled = true;

                    UpdateHandItemInfo();

                    // Freezing time stops scaled-time movement and waits. Audio sources are paused
                    // separately because timeScale does not pause them.
                    Time.timeScale = 0.0f;

                    foreach(AudioSource _audioSource in FindObjectsOfType<AudioSource>())
                    {
                        _audioSource.Pause();
                    }
                }
                else
                {
                    Time.timeScale = 1.0f;

                    // The start-item area stays active until the run begins, so unpausing returns
                    // to management if paused there, otherwise to whichever state the terrain implies.
                    if (stateBeforePause == GameState.Management)
                    {
                        gameState = GameState.Management;
                        anim.Play("Management");
                    }
                    else if (mainMenuTerrain.activeInHierarchy)
                    {
                        gameState = GameState.StartingItem;
                        anim.Play("StartingItem");
                    }
                    else
                    {
                        gameState = GameState.InGame;
                        anim.Play("InGame");
                    }

                    // During an activity or management the cursor and controller stay as they were left.
                    if (PlayerMovement.instance.inActivity == false && gameState != GameState.Management)
                    {
                        Cursor.visible = false;
                        Cursor.lockState = CursorLockMode.Locked;

                        PlayerMovement.instance.cc.enabled = true;
                        PlayerMovement.instance.enabled = true;
                    }

                    mainMenuCamRotation.enabled = false;

                    foreach(AudioSource _audioSource in FindObjectsOfType<AudioSource>())
                    {
                        _audioSource.UnPause();
                    }
                }
            }
        }

        // The fade fills only while start is on and something is in hand; otherwise it drains.
        if (startDungeon && MSMoveObjects.instance.tempObject != null)
        {
            startDungeonTimer += Time.deltaTime;

            // At 2 seconds the timer clamps, so alpha stays at 1 and InGame is entered just once.
            if (startDungeonTimer >= 2.0f)
            {
                startDungeonTimer = 2.0f;
                if (spawnDungeonOnetime == false)
                {
                    spawnDungeonOnetime = true;
                    SetGameState(GameState.InGame);
                }
            }
            loadScreenCanvas.alpha = (startDungeonTimer / 2.0f);
        }
        else
        {
            // Drains twice as fast as it fills, so a fully faded screen clears in 1 second.
            startDungeonTimer -= Time.deltaTime * 2.0f;

            if(startDungeonTimer <= 0.0f)
            {
                startDungeonTimer = 0.0f;
            }
            loadScreenCanvas.alpha = (startDungeonTimer / 2.0f);
        }
    }

    public void StartRun()
    {
        SetGameState(GameState.InGame);
    }

    /// <summary>
    /// Parents the marker to the chosen button, and Update then slides it into place. The index
    /// must lie within optionsButtonTransArray.
    /// </summary>
    public void HighlightOption_Button(int _index)
    {
        selectedPoint.SetParent(optionsButtonTransArray[_index]);
        AudioManager2.instance.PlaySound("UI_HighlightButton");
    }

    public void SetGameState(GameState _gameState)
    {
        gameState = _gameState;
        switch (_gameState)
        {
            case GameState.MainMenu:
                /// Disable Dungeon spawn
                DungeonGenerator.instance.GENERATE_DUNGEON = false;

                anim.Play("MainMenu");

                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;

                PlayerMovement.instance.cc.enabled = false;
                PlayerMovement.instance.enabled = false;

                mainMenuCamRotation.enabled = true;

                mainMenuTerrain.SetActive(true);
                break;
            case GameState.StartingItem:
                anim.Play("StartingItem");

                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;

                PlayerMovement.instance.cc.enabled = true;
                PlayerMovement.instance.enabled = true;

                mainMenuCamRotation.enabled = false;

                mainMenuTerrain.SetActive(true);
                break;
            // InGame generates the dungeon, puts time back to normal speed and starts the next
            // night.
            case GameState.InGame:
                anim.Play("InGame");

                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
                PlayerMovement.instance.cc.enabled = false;
                PlayerMovement.instance.enabled = false;

                DungeonGenerator.instance.GenerateDungeon();

                mainMenuCamRotation.enabled = false;

                mainMenuTerrain.SetActive(false);
                Time.timeScale = 1.0f;

                AmbientSoundsManager.instance.ChangeAudio(0, 0.3f, 0.4f);

                GameManager.instance.InitNextNight();

                // Runs after two seconds of scaled time and clears startDungeon, so the load
                // screen drains once the dungeon has been generated.
                Invoke("ResetStartDungeonDelay", 2.0f);
                break;
            case GameState.IsPause:
                anim.Play("InPause");

                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;

                PlayerMovement.instance.cc.enabled = false;
                PlayerMovement.instance.enabled = false;

                mainMenuCamRotation.SetNewStartPos();
                mainMenuCamRotation.enabled = true;

                mainMenuTerrain.SetActive(false);

                Time.timeScale = 0.0f;
                break;
            // Management frees the cursor, builds the house panel and destroys the current dungeon
            // group.
            case GameState.Management:
                anim.Play("Management");

                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;

                PlayerMovement.instance.cc.enabled = false;
                PlayerMovement.instance.enabled = false;
                
                mainMenuCamRotation.enabled = false;

                mainMenuTerrain.SetActive(false);

                HouseManager.instance.SetupPanel();
                DungeonGenerator.instance.DestroyDungeonGroup();
                AmbientSoundsManager.instance.ChangeAudio(0, 0.0f, 20.0f);
                Time.timeScale = 1.0f;
                break;

        }
    }

    void ResetStartDungeonDelay()
    {
        startDungeon = false;
    }

    public void StartRun_Button()
    {
        SetGameState(GameState.StartingItem);
        AudioManager2.instance.PlaySound("UI_PressButton");
    }

    /// <summary>
    /// Start and stop are honoured only on the starting-item screen. Between this call and
    /// StopDungeon_Button, Update fills the load fade.
    /// </summary>
    public void StartDungeon_Button()
    {
        if (gameState == GameState.StartingItem)
        {
            startDungeon = true;
        }
    }

    public void StopDungeon_Button()
    {
        if (gameState == GameState.StartingItem)
        {
            startDungeon = false;
        }
    }

    /// <summary>
    /// Shows the held item in the pause panel, or the trans sprite and empty text when nothing is
    /// held. A held object must carry an Interactable_Item with itemInfo.
    /// </summary>
    void UpdateHandItemInfo()
    {
        GameObject tempHandItem = MSMoveObjects.instance.tempObject;

        if (tempHandItem == null)
        {
            handItemIconImage.sprite = trans;
            handItemNameText.text = string.Empty;
            handItemDescText.text = string.Empty;
        }
        else
        {
            Interactable_Item _item = tempHandItem.GetComponent<Interactable_Item>();

            handItemIconImage.sprite = _item.itemInfo.itemIcon;
            handItemNameText.text = _item.itemInfo.itemName;
            handItemDescText.text = _item.itemInfo.itemDesc;
        }
    }

    /// <summary>
    /// Reads the level after the current one, so currLevel + 1 must be a valid index into
    /// dungeonLevels before this is called.
    /// </summary>
    public void ToggleDayFinished()
    {
        nextDayText.text = DungeonGenerator.instance.dungeonLevels[DungeonGenerator.instance.currLevel + 1].levelName;
        currentDayText.text = DungeonGenerator.instance.dungeonLevels[DungeonGenerator.instance.currLevel].levelName;

        dayFinishedAnim.Play("DayFinished_On");
        StartCoroutine("NextDay");
    }

    /// <summary>
    /// The 2.15 s and 2 s waits use scaled time, letting the day-finished animation play before the
    /// sound and the level change; pausing delays them.
    /// </summary>
    IEnumerator NextDay()
    {
        yield return new WaitForSeconds(2.15f);
        AudioManager2.instance.PlaySound("UI_NextDay");

        yield return new WaitForSeconds(2.0f);
        // Incrementing first makes GenerateDungeon run with the new currLevel.
        DungeonGenerator.instance.currLevel++;
        DungeonGenerator.instance.GenerateDungeon();
        PlayerInteract.instance.SetCameraZoom(1.0f, 10.0f);
        PlayerMovement.instance.inActivity = false;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        PlayerInteract.instance.SetCrosshairHint("");
        dayFinishedAnim.Play("DayFinished_Off");
        Flashlight.instance.ResetNewFlashlight();
        PlayerMovement.instance.ResetNewStamina();
    }

    public void StartNewNight()
    {
        StartCoroutine("NewNight");
    }

    /// <summary>
    /// Fades out and waits 2 s, then sets InGame directly rather than through SetGameState. It then
    /// rebuilds the night and fades back in after another 2 s.
    /// </summary>
    IEnumerator NewNight()
    {
        FadeManager.instance.ToggleState(true);
        yield return new WaitForSeconds(2.0f);
        anim.Play("InGame");

        gameState = GameState.InGame;

        // Caps the level index at 4, so every later night reuses level 4.
        if(DungeonGenerator.instance.currLevel > 4)
        {
            DungeonGenerator.instance.currLevel = 4;
        }

        HouseManager.instance.stat_currentDay++;
        DungeonGenerator.instance.GenerateDungeon();
        PlayerInteract.instance.SetCameraZoom(1.0f, 10.0f);
        PlayerMovement.instance.inActivity = false;

        AmbientSoundsManager.instance.ChangeAudio(0, 0.3f, 0.4f);

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        PlayerInteract.instance.SetCrosshairHint("");

        GameManager.instance.InitNextNight();
        Flashlight.instance.ResetNewFlashlight();
        PlayerMovement.instance.ResetNewStamina();

        yield return new WaitForSeconds(2.0f);

        FadeManager.instance.ToggleState(false);
    }
}

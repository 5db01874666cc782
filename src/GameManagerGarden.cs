/*
 * Singleton, set in Awake, that handles the end-of-game flow and holds timer fields. When gameDone
 * is set at Start, it teleports the player to the origin, resets zone and timer state, sets the
 * blink effect and the WaterFilter mixer value, and opens the eyes one second later.
 * CloseEyesDelay chains into ChangeScene: it closes the eyes and turns off the UI and physics,
 * then half a second later frees the cursor and returns build items, and after another half second
 * loads the main menu scene. SpawnCreatureInWorld instantiates a creature from SaveDataGarden's
 * reference list.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManagerGarden : MonoBehaviour
{
    public static GameManagerGarden instance;


    public bool gameDone;

    [Space]
    public TextMeshProUGUI timerText;
    [SerializeField] int hour;
    [SerializeField] int min;
    [SerializeField] int sec;
    [SerializeField] int milliSec;


    public TextMeshProUGUI timeLeftText;


    int calcTime;

    public float showTime;

    [HideInInspector] public bool startTimer;
    public GameObject timerGO;


    bool gameEnded;
    private void Awake()
    {
        // Assigning instance in Awake lets other scripts reach it from their own Start.
        instance = this;
    }
    private void Start()
    {
        if(gameDone)
        {
            PlayerGarden.instance.controller.Teleport(Vector3.zero);
            ZoneManager.instance.currentZone = 0;
            timeLeftText.text = "00:00";
            startTimer = false;
            gameEnded = false;
            PlayerGarden.instance.blinkEffect.time = 1;
            PlayerGarden.instance.sfx_audioMixer.audioMixer.SetFloat("WaterFilter", 1000);
            StartCoroutine("OpenEyesDelay");
        }
    }


    IEnumerator OpenEyesDelay()
    {
        yield return new WaitForSeconds(1);
        PlayerGarden.instance.ChangeEye(0);
    }
    IEnumerator CloseEyesDelay()
    {
        yield return new WaitForSeconds(0.1f);
        PlayerGarden.instance.ChangeEye(1);
        InventoryManager.instance.HideBars();
        InteractManager.instance.ToggleInteractGroup(false);
        TelviVel.FirstPersonController.FirstPersonController.instance.enablePhysics = false;
        PlayerGardenInventory.instance.ResetItemInHand();
        // Started only after the eyes close, so the two 0.5 second waits run after this 0.1 second
        // delay.
        StartCoroutine("ChangeScene");
    }
    IEnumerator ChangeScene()
    {
        yield return new WaitForSeconds(0.5f);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        PlayerGardenInventory.instance.ReturnBuildItemsToPlayer();

        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("Scene_MainMenu");
    }



    public void StartTimer()
    {
        startTimer = true;
        hour = 0;
        min = 0;
        sec = 0;
        milliSec = 0;

    }
    void Update()
    {
    }


    public void AddTime(float _time)
    {
        showTime += _time;
    }

    public CreatureProperties SpawnCreatureInWorld(int _creatureIndex,Transform _parent,Vector3 _pos)
    {
        // _creatureIndex must be a valid index into creatureReferenceList. The instance is
        // parented first, then moved to _pos in world space.
        CreatureProperties creature = Instantiate(SaveDataGarden.instance.creatureReferenceList[_creatureIndex],_parent);
        creature.transform.position = _pos;
        return creature;
    }
}

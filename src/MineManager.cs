/*
 * Runs the mine mode: a floor menu, entering at a chosen floor, going down floor by floor, and
 * leaving by ladder, by falling into the void or by dying to the avalanche. Each floor is a
 * MineRoom prefab picked from listOfRooms by the zero-based currFloor, and only the one in
 * currRoomInWorld exists at a time. Trips run as coroutines behind LoadingScreenBG, hiding or
 * restoring the islands, sun, cave fog and reverb. avalancheProgress grows from room events and by
 * itself past 0.82, and reaching 1 ends the run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MineManager : MonoBehaviour
{
    public static MineManager instance;

    /// <summary>
    /// When set, Start builds a room for currFloor without the travel sequence.
    /// </summary>
    public bool TEST_GENERATEROOM;
    public bool inMine;

    [Space]
    public int currFloor;
    /// <summary>
    /// One entry per five floors; entry n set to 1 unlocks floor (n+1)*5.
    /// </summary>
    public int[] checkpointsArray;

    [System.Serializable]
    public class Room
    {
        public string biomeName;
        public MineRoom room;
    }
    /// <summary>
    /// Indexed by currFloor, so the room for 1-based floor n sits at n-1.
    /// </summary>
    public Room[] listOfRooms;

    [HideInInspector] public MineRoom currRoomInWorld;
    public int[] chestsRewardsPicked;
    public AudioMixer audioMixer;

    [Header("Menu")]
    public GameObject menuGO;
    public UI_MineFloor minefloorButtonPrefab;
    public Transform floorButtonsParent;

    [Header("Avalanche")]
    [Range(0f, 1f)] public float avalancheProgress;
    public AnimationCurve sfx_AvalancheCurve;
    public AnimationCurve sfx_DarkMoodCurve;
    public AnimationCurve vfx_ShakeAplitude;
    public AnimationCurve vfx_ShakeFrequency;
    public AnimationCurve vfx_Dust;
    public Gradient vfx_CloudsColor;

    /// <summary>
    /// Player position at the last TravelToMine; leaving by ladder or by avalanche teleports back
    /// here.
    /// </summary>
    Vector3 savedPosFromLastEntrance;
    /// <summary>
    /// Seconds until the next automatic avalanche tick. It starts at 0, so the first tick comes on
    /// the first frame past the threshold.
    /// </summary>
    float timeToAddAvalanche;
    bool inATransition;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        if (TEST_GENERATEROOM)
        {
            GenerateRoom();
        }
    }
    void Update()
    {
        if (!inMine) { return; }

        // Past 0.82 the avalanche adds 0.01 every 2 seconds on its own. Starting from 0.82 it
        // takes 18 ticks, about 34 seconds, to reach 1.
        if(avalancheProgress >= 0.82f)
        {
            timeToAddAvalanche -= Time.deltaTime;
            if(timeToAddAvalanche <= 0f)
            {
                timeToAddAvalanche = 2f;
                AddAvalancheProgress(0.01f);
            }
        }
    }

    public void ToggleMenu(bool _state)
    {
        menuGO.SetActive(_state);

        if (_state)
        {
            InventoryManager.instance.HideBars();
            InteractManager.instance.ToggleInteractGroup(false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
            PlayerGarden.instance.inMenu = 12;
            PlayerGardenInventory.instance.ResetItemInHand();
            UpdateFloorButtons();
        }
    }
    public void CancelTravel()
    {
        // Ignored while a trip runs, so the menu can't be closed mid-transition.
        if (inATransition) { return; }

        menuGO.SetActive(false);
        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
    }
    public void TravelToMine(int _floorNum)
    {
        inATransition = true;
        // Menu floors are 1-based and currFloor is zero-based, so picking floor 10 sets currFloor
        // to 9.
        currFloor = _floorNum - 1;
        savedPosFromLastEntrance = PlayerGarden.instance.transform.position;
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("TravelToTheMines");
        MusicManager.instance.SetMinesSongs();
    }
    IEnumerator TravelToTheMines()
    {
        menuGO.SetActive(false);
        LoadingScreenBG.instance.State(true);

        yield return new WaitForSeconds(0.5f);

        inMine = true;
        // The room is built while the loading screen covers the swap. GenerateRoom reads currFloor
        // for the fog too, so currFloor must already be set.
        GenerateRoom();

        // Each trip in restarts the avalanche at 0; going down floors does not reset it.
        avalancheProgress = 0f;
        currRoomInWorld.UpdateAvalancheEffects();

        SaveDataGarden.instance.ToggleAllIslands(false);
        InventoryManager.instance.CloseBuildMenu();
        InventoryManager.instance.ShowCurrentBar();
        InventoryManager.instance.ToggleCanBuildCross(true);
        PetManager.instance.firstPet.gameObject.SetActive(false);
        InteractManager.instance.ToggleInteractGroup(true);

        yield return new WaitForSeconds(0.5f);

        AudioManager2.instance.PlaySound("Mine_DescendLadder");
        LoadingScreenBG.instance.State(false);

        yield return new WaitForSeconds(0.25f);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
        inATransition = false;
        ShowMineTittle();
    }
    public void GenerateRoom()
    {
        if (currRoomInWorld != null)
        {
            // Destroy takes effect at the end of the frame, so the old and new rooms briefly exist
            // together.
            Destroy(currRoomInWorld.gameObject);
        }

        MineRoom mr = Instantiate(listOfRooms[currFloor].room, transform.position, Quaternion.identity);
        // SetupRoom runs on the new room's own component, so it stops when that room is destroyed.
        mr.StartCoroutine("SetupRoom");
        currRoomInWorld = mr;

        ToggleCaveFog(true);
    }

    public void GoToNextFloor()
    {
        PlayerGarden.instance.inMenu = 12;
        StartCoroutine("TravelToNextFloor");
    }
    IEnumerator TravelToNextFloor()
    {
        LoadingScreenBG.instance.State(true);

        yield return new WaitForSeconds(0.25f);

        AudioManager2.instance.PlaySound("Mine_AscendLadder");


        yield return new WaitForSeconds(0.1f);

        currFloor++;
        GenerateRoom();
        // The new floor keeps the current avalanche level, and its room effects are refreshed to
        // match.
        currRoomInWorld.UpdateAvalancheEffects();

        yield return new WaitForSeconds(1f);

        bool newZone = false;

        // Every fifth floor counted from 1 (floors 5, 10, 15...) unlocks a checkpoint: floor 10
        // sets entry 1, as UpdateFloorButtons reads it. The array must have floor/5 entries.
        if ((currFloor + 1) % 5 == 0)
        {
            AudioManager2.instance.PlaySound("Mine_NewCheckpoint");
            checkpointsArray[(currFloor + 1) / 5 - 1] = 1;
            newZone = true;
        }

        LoadingScreenBG.instance.State(false);

        yield return new WaitForSeconds(0.25f);

        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
        inATransition = false;
        if (newZone)
        {
            ShowMineTittle();
        }
    }
    public void ExitTheMine()
    {
        inATransition = true;
        PlayerGarden.instance.inMenu = 12;
        StartCoroutine("ExitTheMines");
        MusicManager.instance.SetOutsideSongs();
    }
    IEnumerator ExitTheMines()
    {
        LoadingScreenBG.instance.State(true);

        yield return new WaitForSeconds(0.25f);

        AudioManager2.instance.PlaySound("Mine_AscendLadder");

        yield return new WaitForSeconds(0.1f);

        // Clearing inMine first stops Update's avalanche ticks during the return.
        inMine = false;
        if (currRoomInWorld != null)
        {
            Destroy(currRoomInWorld.gameObject);
        }
        SaveDataGarden.instance.ToggleAllIslands(true);
        TelviVel.FirstPersonController.FirstPersonController.instance.Teleport(savedPosFromLastEntrance);
        ToggleCaveFog(false);
        InventoryManager.instance.ToggleCanBuildCross(false);

        // The first pet, hidden on entry, is only shown again if 155 is in notesAlreadyInInv.
        if (BottlesManager.instance.notesAlreadyInInv.Contains(155))
        {
            PetManager.instance.firstPet.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.1f);
        LoadingScreenBG.instance.State(false);

        yield return new WaitForSeconds(0.5f);
        inATransition = false;
        PlayerGarden.instance.inMenu = -1;

        yield return new WaitForSeconds(1.5f);

        // After the screen clears, backpack items go into the main inventory. The loop walks a
        // copy, so changes to itemsInBackpack during AddItemToInv can't break the enumeration, and
        // the backpack is emptied afterwards.
        Dictionary<int, int> usingDictionary = new Dictionary<int, int>(InventoryManager.instance.itemsInBackpack);

        foreach (var itemInBackpack in usingDictionary)
        {
            ItemInfo itemInfo = ItemList.instance.itemList[itemInBackpack.Key];
            int newQuantity = itemInBackpack.Value;
            InventoryManager.instance.AddItemToInv(itemInfo, newQuantity, true);
        }
        InventoryManager.instance.itemsInBackpack.Clear();
    } 
    /// <summary>
    /// Does the same cleanup as a ladder exit, but at once, with no teleport, loading screen, music
    /// change or backpack transfer.
    /// </summary>
    public void WeFallToVoidFromMine()
    {
        inMine = false;
        if (currRoomInWorld != null)
        {
            Destroy(currRoomInWorld.gameObject);
        }
        SaveDataGarden.instance.ToggleAllIslands(true);
        ToggleCaveFog(false);
        InventoryManager.instance.ToggleCanBuildCross(false);

        if (BottlesManager.instance.notesAlreadyInInv.Contains(155))
        {
            PetManager.instance.firstPet.gameObject.SetActive(true);
        }
        inATransition = false;
        PlayerGarden.instance.inMenu = -1;
    }

    public void ToggleCaveFog(bool _state)
    {
        // Entering the cave turns the sun off and sets DEBUG_FOGWORKS to false, and leaving
        // restores both. Fog colour and density come from the current floor's room data, while
        // leaving only resets reflection and reverb.
        DayNightCycle.instance.DEBUG_FOGWORKS = !_state;
        DayNightCycle.instance.sunLight.gameObject.SetActive(!_state);

        if (_state)
        {
            RenderSettings.fogColor = listOfRooms[currFloor].room.mineRoomInfo.fogColor;
            RenderSettings.fogDensity = listOfRooms[currFloor].room.mineRoomInfo.fogDensity;
            RenderSettings.reflectionIntensity = 0.6f;
            // The exposed mixer parameter must exist on audioMixer under this exact name, or
            // SetFloat changes nothing.
            audioMixer.SetFloat("MineReverb_SFX", -1900f);
        }
        else
        {
            RenderSettings.reflectionIntensity = 0.5f;
            audioMixer.SetFloat("MineReverb_SFX", -2203f);
        }
    }

    public void AddAvalancheProgress(float _add)
    {
        avalancheProgress += _add;

        // Reaching 1 clamps the value and triggers death instead of refreshing effects; for
        // example, 0.995 + 0.007 ends the run.
        if(avalancheProgress >= 1f)
        {
            avalancheProgress = 1f;
            PlayerDieFromAvalanche();
        }
        else
        {
            currRoomInWorld.UpdateAvalancheEffects();
        }
    }

    public void PlayerDieFromAvalanche()
    {
        inATransition = true;
        // Resetting to 0 at once stops Update's ticks, since inMine stays true until the coroutine
        // clears it.
        avalancheProgress = 0f;
        InteractManager.instance.ToggleInteractGroup(false);
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
        PlayerGarden.instance.inMenu = 12;
        StartCoroutine("ExitTheMinesByDeath");
        MusicManager.instance.SetOutsideSongs();
    }
    IEnumerator ExitTheMinesByDeath()
    {
        LoadingScreenBG.instance.State(true);

        yield return new WaitForSeconds(0.5f);
        AudioManager2.instance.PlaySound("Mine_Avalanche");

        yield return new WaitForSeconds(0.5f);

        inMine = false;
        if (currRoomInWorld != null)
        {
            Destroy(currRoomInWorld.gameObject);
        }
        SaveDataGarden.instance.ToggleAllIslands(true);
        TelviVel.FirstPersonController.FirstPersonController.instance.Teleport(savedPosFromLastEntrance);
        ToggleCaveFog(false);
        InventoryManager.instance.ToggleCanBuildCross(false);
        if (BottlesManager.instance.notesAlreadyInInv.Contains(155))
        {
            PetManager.instance.firstPet.gameObject.SetActive(true);
        }
        // Unlike a ladder exit, backpack items are thrown away rather than moved to the inventory.
        InventoryManager.instance.itemsInBackpack.Clear();
        InventoryManager.instance.ShowCurrentBar();

        yield return new WaitForSeconds(2.5f);

        LoadingScreenBG.instance.State(false);
        InteractManager.instance.ToggleInteractGroup(true);
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
        inATransition = false;
    }

    void UpdateFloorButtons()
    {
        for (int i = 0; i < floorButtonsParent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and every old button is removed.
            Destroy(floorButtonsParent.GetChild(i).gameObject);
        }

        UI_MineFloor mfloor = Instantiate(minefloorButtonPrefab, floorButtonsParent);
        // Floor 1 always gets a button, and each set checkpoint i adds floor (i+1)*5.
        mfloor.SetInfo(1);

        for (int i = 0; i < checkpointsArray.Length; i++)
        {
            if(checkpointsArray[i] == 1)
            {
                UI_MineFloor mfloor2 = Instantiate(minefloorButtonPrefab, floorButtonsParent);
                mfloor2.SetInfo((i + 1) * 5);
            }
            else
            {
                // Stops at the first unset checkpoint, so checkpoints after a gap never show:
                // {1,0,1} lists floors 1 and 5 only.
                return;
            }
        }
    }

    void ShowMineTittle()
    {
        // An empty biomeName means that floor shows no title.
        if (listOfRooms[currFloor].biomeName != "")
        {
            IslandsManager.instance.ShowTittle(listOfRooms[currFloor].biomeName);
        }
    }
}

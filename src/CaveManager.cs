/*
 * Builds one cave room 400 units below this object and moves the player between that room and the
 * surface. A biome index and a design index pick a room prefab from caveBiomesList. GenerateRoom
 * chooses the design at random, while LoadData rebuilds the room from the indices it already holds
 * and then restores the placed builds from an ES3 file. Entering and leaving each set inMenu to
 * 12, run a timed coroutine behind the loading screen, and set inMenu back to -1 at the end.
 * ToggleCaveFog switches fog, sun, reverb and water between the cave and surface states, and both
 * transitions and loading call it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyBuildSystem.Features.Runtime.Buildings.Manager;
using System;
using TelviVel.FirstPersonController;
using UnityEngine.Audio;
using UnityEngine.Rendering;

public class CaveManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last CaveManager to wake is the one every caller reaches.
    /// </summary>
    public static CaveManager instance;

    public int caveBiomeIndex;
    public int caveDesignIndex;

    public bool inCave;
    public CavePlayer currCavePlayer;

    public AudioMixer audioMixer;

    /// <summary>
    /// Captured on entry so ExitTheMines can teleport the player back to the same surface spot.
    /// </summary>
    [HideInInspector] public Vector3 savedPosFromLastEntrance;

    bool inATransition;

    public WaterManager waterManager;


    [Serializable]
    public class CaveBiome{
        public string caveBiomeName;
        public MineRoomInfo caveRoomInfo;
        public CavePlayer[] caveDesigns;
    }
    [Space]
    public CaveBiome[] caveBiomesList;


    private void Awake(){
        instance = this;
    }

    void Start(){
        // Deferred by half a second. A fresh room is only generated when the current slot's file
        // lacks the biome key; slot index 0, for example, checks SaveFile1.es3.
        Invoke("SetupPersonalCave", .5f);
    }


    void SetupPersonalCave(){
        if(new ES3File("SaveFile" + (SaveDataGarden.instance.saveSlotIndex + 1).ToString() + ".es3").KeyExists("CaveManager.instance.caveBiomeIndex")){
            return;
        }
        GenerateRoom();
    }
    public void GenerateRoom(){

        // Only one room exists at a time, so the old one is destroyed before a new design is
        // rolled.
        if(currCavePlayer != null){
            Destroy(currCavePlayer.gameObject);
        }

        // The integer Random.Range excludes its upper bound, so with 3 designs the result is 0, 1
        // or 2.
        caveDesignIndex = UnityEngine.Random.Range(0, caveBiomesList[caveBiomeIndex].caveDesigns.Length);

        // The room spawns 400 units below this object, the same offset that LoadData uses.
        CavePlayer _newRoom = Instantiate(caveBiomesList[caveBiomeIndex].caveDesigns[caveDesignIndex], transform.position + new Vector3(0, -400, 0), Quaternion.identity);
        _newRoom.caveRoomInfo = caveBiomesList[caveBiomeIndex].caveRoomInfo;
        currCavePlayer = _newRoom;
        currCavePlayer.caveEnabled = true;

        currCavePlayer.caveBiome = caveBiomeIndex;
        currCavePlayer.UpdateBiome();
        currCavePlayer.GenerateProps(10, 15);

        // The coroutine is started on the new room itself, so it runs on that room's object rather
        // than on this manager.
        _newRoom.StartCoroutine("SetupRoom");
    }


    public void TravelToMine(){

        // Without a room there is nowhere to teleport, so only a cancel sound plays and no state
        // changes.
        if(currCavePlayer == null){
            AudioManager2.instance.PlaySound("Cancel");
            return;
        }
        
        PlayerGarden.instance.inMenu = 12;
        inATransition = true;

        inCave = true;

        // Recorded before the coroutine starts, while the player is still standing on the surface.
        savedPosFromLastEntrance = PlayerGarden.instance.transform.position;
        StartCoroutine("TravelToTheMines");

        MusicManager.instance.SetMinesSongs();

        PlayerGardenInventory.instance.ResetItemInHand();
        
    }
    IEnumerator TravelToTheMines(){

        LoadingScreenBG.instance.State(true);

        AudioManager2.instance.PlaySound("Mine_DescendLadder");
        yield return new WaitForSeconds(.5f);
        InventoryManager.instance.CloseBuildMenu();

        if(!UpgradesData.instance.GetUpgrade_Bool(26)){
            InventoryManager.instance.ToggleCanBuildCross(true);
        }
        
        PetManager.instance.firstPet.gameObject.SetActive(false);

        InteractManager.instance.ToggleInteractGroup(true);
        ToggleCaveFog(true);

        // The teleport happens while the loading screen is shown, between the two half-second
        // waits, so the jump is hidden.
        FirstPersonController.instance.Teleport(currCavePlayer.mineLadderExit.playerToSpawnPos);
        yield return new WaitForSeconds(.5f);

        LoadingScreenBG.instance.State(false);
        DayNightCycle.instance.ToggleRainSound(false);

        yield return new WaitForSeconds(.25f);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        FirstPersonController.instance.enableCameraRotation = true;

        // Releases the menu lock that TravelToMine set with 12.
        PlayerGarden.instance.inMenu = -1;
        inATransition = false;


        SteamIntegration.instance.UnlockAchievement("This is MINE", 42);

        ShowMineTittle();
    } 
    

    public void ExitTheMine(){

        inATransition = true;
        PlayerGarden.instance.inMenu = 12;

        StartCoroutine("ExitTheMines");

        MusicManager.instance.SetOutsideSongs();
    }
    IEnumerator ExitTheMines(){

        LoadingScreenBG.instance.State(true);

        yield return new WaitForSeconds(.25f);
        
        AudioManager2.instance.PlaySound("Mine_AscendLadder");
        yield return new WaitForSeconds(.1f);

        FirstPersonController.instance.Teleport(savedPosFromLastEntrance);
        ToggleCaveFog(false);
        InventoryManager.instance.ToggleCanBuildCross(false);

        // The pet hidden on entry is shown again only when notesAlreadyInInv contains 155.
        if(BottlesManager.instance.notesAlreadyInInv.Contains(155)){
            PetManager.instance.firstPet.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(.1f);

        LoadingScreenBG.instance.State(false);

        yield return new WaitForSeconds(.5f);

        inATransition = false;
        PlayerGarden.instance.inMenu = -1;
        inCave = false;

        DayNightCycle.instance.ToggleRainSound(true);
        
        yield return new WaitForSeconds(1.5f);
        // The loop reads a copy, so it is unaffected if AddItemToInv changes itemsInBackpack; the
        // original is cleared once the loop is done.
        Dictionary<int, int> _itemsInBackCopy = new Dictionary<int, int>(InventoryManager.instance.itemsInBackpack);
        foreach(KeyValuePair<int,int> entry in _itemsInBackCopy){

            ItemInfo _itemInfo = ItemList.instance.itemList[entry.Key];
            int _amount = entry.Value;
            
            InventoryManager.instance.AddItemToInv(_itemInfo, _amount, true);
        }
        InventoryManager.instance.itemsInBackpack.Clear();
    }

    public void ToggleCaveFog(bool _state){
        // Passing true turns off the sun and the DEBUG_FOGWORKS flag, and passing false turns both
        // back on.
        DayNightCycle.instance.DEBUG_FOGWORKS = !_state;
        DayNightCycle.instance.sunLight.gameObject.SetActive(!_state);


        if(_state){
            RenderSettings.fogColor = caveBiomesList[caveBiomeIndex].caveRoomInfo.fogColor;
            RenderSettings.fogDensity = caveBiomesList[caveBiomeIndex].caveRoomInfo.fogDensity;
            RenderSettings.reflectionIntensity = .6f;
            audioMixer.SetFloat("MineReverb_SFX", -1900);

            waterManager.enabled = false;
            waterManager.waterSound.Stop();
        }
        else{
            // On the surface, the fog colour is sampled from the day-night gradient at the current
            // time. Fog density is not set here, so the cave value stays.
            RenderSettings.fogColor = DayNightCycle.instance.fogColor.Evaluate(DayNightCycle.instance.time);
            RenderSettings.reflectionIntensity = .5f;
            audioMixer.SetFloat("MineReverb_SFX", -2203);

            waterManager.enabled = true;
            waterManager.waterSound.Play();
        }
    }

    void ShowMineTittle(){
        IslandsManager.instance.ShowTittle(caveBiomesList[caveBiomeIndex].caveBiomeName);
    }



    /// <summary>
    /// When file is null, the method opens the current slot's file and syncs it at the end. A file
    /// passed in by the caller is only written to, and syncing it is left to the caller.
    /// </summary>
    public void SaveData(ES3File file){

        ES3File _file = file;
        if(file == null){
            _file = new ES3File("SaveFile" + (SaveDataGarden.instance.saveSlotIndex + 1).ToString() + ".es3");
        }


        string _saveLocation = "AR_" + ArchipelagoManager.instance.archipelagoIndex.ToString() + "Cave_";

        if(currCavePlayer != null){

            // The child count tells LoadData how many indexed entries to read. Each entry's keys
            // start with the archipelago prefix; archipelago 2, for example, gives "AR_2Cave_".
            _file.Save<int>("CaveManager.buildsParent", currCavePlayer.buildsParent.childCount);
            for(int i = 0; i < currCavePlayer.buildsParent.childCount; i ++){
                currCavePlayer.buildsParent.GetChild(i).GetComponent<GardenItem>().SaveData(_file, _saveLocation, i);
            }
        }



        if(file == null){
            _file.Sync();
        }
    }
    public void LoadData(ES3File es3File)
    {
        // Uses the stored caveBiomeIndex and caveDesignIndex instead of rolling a new design, so
        // these fields must already hold their loaded values.
        CavePlayer _newRoom = Instantiate(caveBiomesList[caveBiomeIndex].caveDesigns[caveDesignIndex], transform.position + new Vector3(0, -400, 0), Quaternion.identity);
        _newRoom.caveRoomInfo = caveBiomesList[caveBiomeIndex].caveRoomInfo;
        currCavePlayer = _newRoom;
        currCavePlayer.caveEnabled = true;

        currCavePlayer.caveBiome = caveBiomeIndex;
        currCavePlayer.UpdateBiome();

        // Props are generated one second later with the same 10 and 15 arguments that GenerateRoom
        // uses.
        Invoke("SpawnInitialProps", 1);
        _newRoom.StartCoroutine("SetupRoom");

        if(inCave){
            ToggleCaveFog(true);
            InventoryManager.instance.ToggleCanBuildCross(true);
            DayNightCycle.instance.ToggleRainSound(false);
            
        }else{
            ToggleCaveFog(false);
        }



        // Builds stuff.
        string _saveLocation = "AR_" + ArchipelagoManager.instance.archipelagoIndex.ToString() + "Cave_";

        // A missing key reads as 0, so no builds are restored.
        int _count = es3File.Load<int>("CaveManager.buildsParent", 0);

        for(int i = 0; i < _count; i ++){

            int _buildIndex = es3File.Load<int>(_saveLocation + i.ToString() + "build_Index");
            // Maps the saved index to that part's identifier, then looks the part up again to get
            // its garden item info.
            GardenItemInfo _parentPart = BuildingManager.Instance.GetBuildingPartByIdentifier(BuildingManager.Instance.BuildingPartReferences[_buildIndex].GetGeneralSettings.Identifier).GetGeneralSettings.gardenItemInfo;
            Vector3 _pos = es3File.Load<Vector3>(_saveLocation + i.ToString() + "build_Pos");
            Quaternion _rot = es3File.Load<Quaternion>(_saveLocation + i.ToString() + "build_Rot");
            // Spawned with identity rotation and parented first; the saved rotation is then
            // applied as a world rotation.
            GameObject _spawnedItem = Instantiate(_parentPart.prefabToPlace, _pos, Quaternion.identity);
            _spawnedItem.transform.SetParent(currCavePlayer.buildsParent);
            _spawnedItem.transform.rotation = _rot;
            GardenItem _itemData = _spawnedItem.GetComponent<GardenItem>();
            _itemData.PlaceItemToWorld_Load();
            _itemData.LoadData(es3File, null, _saveLocation, i);
        }

    }
    void SpawnInitialProps(){
        currCavePlayer.GenerateProps(10, 15);
    }

    /// <summary>
    /// The argument is used directly as the biome index, so a value outside caveBiomesList throws.
    /// </summary>
    public void ChangeCaveBiome(int _artifactEfficiency){
        caveBiomeIndex = _artifactEfficiency;
        
        currCavePlayer.caveRoomInfo = caveBiomesList[_artifactEfficiency].caveRoomInfo;
        currCavePlayer.SetBiome(caveBiomeIndex);
    }
}

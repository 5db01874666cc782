/*
 * Builds a tile-based dungeon level from a floor-map texture chosen at random. Every pixel whose
 * colour matches an entry of terrainFloorArray becomes a RoomGenerator, placed on a grid centred
 * on this object. Each room's RoomInfo is drawn by weighted roulette, first over room types and
 * then over the rooms inside that type. Type weights are adjusted after every pick, so a type that
 * was just chosen becomes less likely next time. After a 1.5-second delay, SpawnExit shuffles the
 * spawnpoint lists the dungeon has collected, places doors, props and the enabled monsters,
 * rescans pathfinding and re-enables player movement. Everything spawned hangs under dungeonGroup
 * so one level can be removed in a single step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class DungeonGenerator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last DungeonGenerator to wake is the one other scripts reach through
    /// this field.
    /// </summary>
    public static DungeonGenerator instance;
    //============= MAP STUFF ============>
    public bool GENERATE_DUNGEON = true;

    //============= MAP STUFF ============>
    public int currLevel;
    /// <summary>
    /// Indexed by currLevel throughout, so currLevel must be a valid index whenever generation or
    /// weighting runs.
    /// </summary>
    public Level[] dungeonLevels;


    [Header("DUNGEON TIMER")]
    float timeInDungeon;
    public TextMeshProUGUI timeInDungeonText;
    /// <summary>
    /// Parent of every spawned room, door, prop and monster; it is replaced on each
    /// GenerateDungeon.
    /// </summary>
    [HideInInspector] public GameObject dungeonGroup;
    [Header("DUNGEON LEVELS")]
    public int dungeonTileSize = 15;
    [Header("DUNGEON DOORS")]
    public int currOpenedDoors;
    public TextMeshProUGUI doorsLeftText;

    //============= GENERATION STUFF ============>
    [System.Serializable]
    public class Room
    {
        public RoomInfo roomInfo;
        /// <summary>
        /// Setup overwrites prob with score divided by the sum of scores in the type, so only score
        /// needs setting in the inspector.
        /// </summary>
        [HideInInspector] public float prob;
        public float score = 1;
        public void Test() { }
    }
    [System.Serializable]
    public class TypesOfRooms
    {
        public string roomsType = "Empty";
        [HideInInspector] public float prob;
        public float score = 1;
        /// <summary>
        /// Added to this type's score each time another type is picked. scoreToReduce is subtracted
        /// when this type itself is picked, and both results are clamped to 0..5 in
        /// UpdateProbRoomTypes.
        /// </summary>
        public float scoreToIncrease = 0.1f;
        public float scoreToReduce = 0.5f;
        public Room[] rooms;
        public void Test() { }
    }

    [System.Serializable]
    public class MapPixel
    {
        /// <summary>
        /// Floor-map pixels are compared with exact Color equality, so the texture must hold these
        /// colours exactly.
        /// </summary>
        public Color pixel;
    }

    public MapPixel[] terrainFloorArray;


    [HideInInspector] public ItemInfo firstItemInHand;

    //============= GENERATION STUFF ============>
    Texture2D floorMap;

    //============= FLOOR STUFF ============>
    [System.Serializable]
    public class Level
    {
        public string levelName;
        /// <summary>
        /// One texture is picked at random per generation, and each matching pixel becomes one
        /// room.
        /// </summary>
        public Texture2D[] possibleFloorMaps;
        /// <summary>
        /// Each enabled flag adds one monster on a ground tile more than 35 units from the player;
        /// spawnRed uses herPrefab, while spawnYellow and spawnPink use their matching prefabs.
        /// </summary>
        public bool spawnRed;
        public bool spawnPink;
        public bool spawnGreen;
        public bool spawnYellow;
        public TypesOfRooms[] roomTypes;
        [Range(1, 4)]
        public int numberOfKeys = 1;
        [Range(1, 3)]
        public int numberOfSculptures = 1;
    }

    [Header("REFERENCES")]
    public AstarPath pathfinding;
    public RoomGenerator roomGeneratorPrefab;
    public GameObject exitPrefab;
    public GameObject pairOfPortals;
    /// <summary>
    /// Overwritten during generation with the doorPrefab of each room's RoomInfo, so the last room
    /// created decides which door SpawnExit instantiates.
    /// </summary>
    public GameObject doorPrefab;
    public GameObject herPrefab;
    public GameObject yellowPrefab;
    public GameObject pinkPrefab;
    public GameObject sculpturePrefab;
    public GameObject printerPrefab;
    public GameObject diskPrefab;
    public GameObject generatorPrefab;
    public List<ExitSpawnpoint> exitSpawnpoints = new List<ExitSpawnpoint>();
    /// <summary>
    /// Also shuffled in place by GetRandomPosOnDungeon and by EnemyAI_Bat, so its order carries no
    /// meaning.
    /// </summary>
    public List<RoomGenerator> roomsSpawned = new List<RoomGenerator>();
    public List<DoorSpawnpoint> doorSpawnpoints = new List<DoorSpawnpoint>();
    public List<SculptureSpawnpoint> sculptureSpawnpoint = new List<SculptureSpawnpoint>();
    public List<DiskSpawnpoint> diskSpawnpoint = new List<DiskSpawnpoint>();

    public TextMeshProUGUI levelNameText;
    public Animator levelNameAnim;
    public List<DungeonDoor> dungeonDoorsList = new List<DungeonDoor>();

    /// <summary>
    /// These lines are shown instead of the remaining-door count once 70% of doors are open.
    /// </summary>
    public string[] randomDoorsTextArray;

    /// <summary>
    /// Index of the room type picked for the room being built; Setup and PickRoomInfo read it, so
    /// it must be set before PickRoomInfo runs.
    /// </summary>
    int roomType;

    GameObject herGO;

    [HideInInspector] public EnemyAI_Her herEnemyAI;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        if(!GENERATE_DUNGEON){ return; }
        GenerateDungeon();
    }
    private void Update()
    {
        // The clock advances in the InGame state, or whenever the main-menu terrain is inactive;
        // otherwise only the text is blanked and timeInDungeon keeps its value.
        if(UI_GameState.instance.gameState == UI_GameState.GameState.InGame || !UI_GameState.instance.mainMenuTerrain.activeInHierarchy){
            timeInDungeon += Time.deltaTime;
            // For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as 02:05.
            int minutes = Mathf.FloorToInt(timeInDungeon / 60F);
            int seconds = Mathf.FloorToInt(timeInDungeon - minutes * 60);
            string niceTime = string.Format("{0:00}:{1:00}", minutes, seconds);
            timeInDungeonText.text = niceTime;
        }else{
            timeInDungeonText.text = string.Empty;
        }
    }

    public void DestroyDungeonGroup()
    {
        // Lists are cleared only when a previous group exists; enemy objects vanish with the group
        // because they are parented under it.
        if(dungeonGroup != null){
            exitSpawnpoints.Clear();
            roomsSpawned.Clear();
            doorSpawnpoints.Clear();
            sculptureSpawnpoint.Clear();
            diskSpawnpoint.Clear();
            dungeonDoorsList.Clear();

            DungeonMonsterManager.instance.ClearMonsters();
            Destroy(dungeonGroup);
            PlayerMental.instance.lightsTowardsPlayer.Clear();
        }
    }
    public void GenerateDungeon()
    {

        DestroyDungeonGroup();

        // The dungeon group is an Instantiate copy of an empty object, parented to this transform
        // at local origin so room offsets are relative to the generator.
        GameObject group = new GameObject();
        group.name = "Dungeon Group";
        dungeonGroup = Instantiate(group, transform);
        dungeonGroup.transform.localPosition = Vector3.zero;

        // Random.Range with ints excludes the upper bound, so any of the level's floor maps can be
        // chosen.
        floorMap = dungeonLevels[currLevel].possibleFloorMaps[Random.Range(0, dungeonLevels[currLevel].possibleFloorMaps.Length)];
        int width = floorMap.width;
        int height = floorMap.height;

        // Half-size offset that centres the grid. For width 9 it is round(4.0) = 4, so pixel x = 4
        // lands at 0; for width 10 it is round(4.5), which Unity rounds to the even 4.
        int widthDiv = Mathf.RoundToInt((float)width / 2.0f - 0.5f);
        int heightDiv = Mathf.RoundToInt((float)height / 2.0f - 0.5f);

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Color pixel = floorMap.GetPixel(x, y);

                //floor
                foreach (var fl in terrainFloorArray)
                {
                    // A pixel spawns one room for each terrainFloorArray entry it equals, and
                    // non-matching pixels leave empty space.
                    if (pixel == fl.pixel)
                    {
                        RoomGenerator roomGo = Instantiate(roomGeneratorPrefab, dungeonGroup.transform);
                        roomsSpawned.Add(roomGo);
                        roomGo.gameObject.transform.localPosition = new Vector3((x * dungeonTileSize) - (widthDiv * dungeonTileSize), 0, (y * dungeonTileSize) - (heightDiv * dungeonTileSize));
                     
                        // The type is chosen and its weights updated before the room is drawn from
                        // that type, so every room shifts the odds for the next one.
                        roomType = PickRoomTypeIndex();
                        UpdateProbRoomTypes(roomType);
                        roomGo.roomInfo = PickRoomInfo();
                        doorPrefab = roomGo.roomInfo.doorPrefab;

                        print(roomGo.roomInfo);
                    }
                }
            }
        }
        // SpawnExit reads the spawnpoint lists only after its 1.5-second wait, not in the frame
        // the rooms are created.
        StartCoroutine("SpawnExit");
    }

    /// <summary>
    /// Each list is shuffled in place with a Fisher–Yates swap and items are taken from its end
    /// with RemoveAt, so a spawnpoint that has been used is not reused.
    /// </summary>
    IEnumerator SpawnExit()
    {
        yield return new WaitForSeconds(1.5f);
        // This is the same list object as doorSpawnpoints, so the shuffle and the RemoveAt calls
        // below change doorSpawnpoints itself.
        List<DoorSpawnpoint> lightExitSpawnpoints = doorSpawnpoints;
        print(lightExitSpawnpoints.Count);
        for (int i = 0; i < lightExitSpawnpoints.Count; i++)
        {
            DoorSpawnpoint temp = lightExitSpawnpoints[i];
            int randomIndex = Random.Range(i, lightExitSpawnpoints.Count);
            lightExitSpawnpoints[i] = lightExitSpawnpoints[randomIndex];
            lightExitSpawnpoints[randomIndex] = temp;
        }

        //Door
        int numberOfKeys = Mathf.Clamp(10, 5, lightExitSpawnpoints.Count);

        // Mathf.Clamp(10, 5, count) returns 10 when there are at least 10 door spawnpoints and
        // returns count otherwise; for example, 7 points give 7 doors, so the loop never runs past
        // the list.
        for (int i = 0; i < numberOfKeys; i++)
        {
            Vector3 sp = lightExitSpawnpoints[lightExitSpawnpoints.Count - 1].transform.position;
            lightExitSpawnpoints.RemoveAt(lightExitSpawnpoints.Count - 1);

            GameObject g = Instantiate(doorPrefab, sp, Quaternion.identity);
            g.transform.SetParent(dungeonGroup.transform);
        }
        print(lightExitSpawnpoints.Count);

        List<SculptureSpawnpoint> sculptureSps = sculptureSpawnpoint;

        for (int i = 0; i < sculptureSps.Count; i++)
        {
            SculptureSpawnpoint temp = sculptureSps[i];
            int randomIndex = Random.Range(i, sculptureSps.Count);
            sculptureSps[i] = sculptureSps[randomIndex];
            sculptureSps[randomIndex] = temp;
        }

        // The sculpture and the printer each take one shuffled spawnpoint, so at least two
        // sculpture spawnpoints must exist.
        Vector3 scuspos = sculptureSps[sculptureSps.Count - 1].transform.position;
        sculptureSps.RemoveAt(sculptureSps.Count - 1);

        GameObject scu = Instantiate(sculpturePrefab, scuspos, Quaternion.identity);
        scu.transform.SetParent(dungeonGroup.transform);

        Vector3 scuppos = sculptureSps[sculptureSps.Count - 1].transform.position;
        sculptureSps.RemoveAt(sculptureSps.Count - 1);

        GameObject scup = Instantiate(printerPrefab, scuppos, Quaternion.identity);
        scup.transform.SetParent(dungeonGroup.transform);


        List<DiskSpawnpoint> disksSPS = diskSpawnpoint;
        print(disksSPS.Count);
        for (int i = 0; i < disksSPS.Count; i++)
        {
            DiskSpawnpoint temp = disksSPS[i];
            int randomIndex = Random.Range(i, disksSPS.Count);
            disksSPS[i] = disksSPS[randomIndex];
            disksSPS[randomIndex] = temp;
        }
        // The generator is placed only when at least one disk spawnpoint exists.
        if (disksSPS.Count >= 1)
        {
            Vector3 sp = disksSPS[disksSPS.Count - 1].transform.position;
            disksSPS.RemoveAt(disksSPS.Count - 1);

            GameObject g = Instantiate(generatorPrefab, sp, Quaternion.identity);
            g.transform.SetParent(dungeonGroup.transform);
        }
        print(disksSPS.Count);

        // Monsters are raised 0.5 units above the picked ground tile, and the red one's
        // EnemyAI_Her is kept in herEnemyAI.
        if (dungeonLevels[currLevel].spawnRed)
        {
            Vector3 spawnPos = GetRandomPos_AwayPlayer(35);
            herGO = Instantiate(herPrefab, spawnPos + new Vector3(0, 0.5f, 0), Quaternion.identity);
            herGO.transform.SetParent(dungeonGroup.transform);
            herEnemyAI = herGO.GetComponent<EnemyAI_Her>();
        }

        if (dungeonLevels[currLevel].spawnYellow)
        {
            Vector3 spawnPos = GetRandomPos_AwayPlayer(35);
            GameObject goY = Instantiate(yellowPrefab, spawnPos + new Vector3(0, 0.5f, 0), Quaternion.identity);
            goY.transform.SetParent(dungeonGroup.transform);
        }
        if (dungeonLevels[currLevel].spawnPink)
        {
            Vector3 spawnPos = GetRandomPos_AwayPlayer(35);
            GameObject goY = Instantiate(pinkPrefab, spawnPos + new Vector3(0, 0.5f, 0), Quaternion.identity);
            goY.transform.SetParent(dungeonGroup.transform);
        }

        // NPCs and the initial monster are handed to DungeonMonsterManager after all props are in
        // place.
        DungeonMonsterManager.instance.SpawnNpcs();
        DungeonMonsterManager.instance.GenerateInitialMonsters();

        // Scan runs after every room and prop exists, so the graph includes them; the player's
        // controller and movement are switched on only after that.
        pathfinding.Scan();
        PlayerMovement.instance.cc.enabled = true;
        PlayerMovement.instance.enabled = true;
    }

    /// <summary>
    /// Shuffles roomsSpawned in place, then returns a random ground tile of whichever room lands
    /// first, so each room has an equal chance regardless of how many tiles it has.
    /// </summary>
    public Vector3 GetRandomPosOnDungeon()
    {
        List<RoomGenerator> temporalRoomList = roomsSpawned;
        for (int i = 0; i < temporalRoomList.Count; i++)
        {
            RoomGenerator temp = temporalRoomList[i];
            int randomIndex = Random.Range(i, temporalRoomList.Count);
            temporalRoomList[i] = temporalRoomList[randomIndex];
            temporalRoomList[randomIndex] = temp;
        }

        Vector3 pos = temporalRoomList[0].groundTilesList[Random.Range(0, temporalRoomList[0].groundTilesList.Count)].transform.position;
        return pos;
    }

    /// <summary>
    /// Flattens every room's ground tiles and samples up to 250 of them at random, returning the
    /// first one farther than minRange from the player. If none qualifies, the last sample is
    /// returned; at least one ground tile must exist.
    /// </summary>
    public Vector3 GetRandomPos_AwayPlayer(float minRange)
    {
        List<Transform> tempList = new List<Transform>();
        for (int i = 0; i < roomsSpawned.Count; i++)
        {
            for (int j = 0; j < roomsSpawned[i].groundTilesList.Count; j++)
            {
                tempList.Add(roomsSpawned[i].groundTilesList[j]);
            }
        }

        Vector3 finalPos = Vector3.zero;

        int c = 0;
        while ((c < 250))
        {
            finalPos = tempList[Random.Range(0, tempList.Count)].transform.position;
            if((Vector3.Distance(PlayerHealth.instance.transform.position, finalPos) > minRange))
            { break; }
            c++;
        }

        return finalPos;
    }

    /// <summary>
    /// For any i other than 0, spawns a pair of portals and moves child 0 near roomOffset.y - 20
    /// and child 1 near roomOffset.y, both lifted by 1.5. Each child gets up to 250 random tries in
    /// a box the size of the room's map. A spot is accepted when ground lies within 3 units below,
    /// no Portal collider is within 12 units, no Solid/Default collider is within 1.4 units and the
    /// forward ray test passes. If every try fails, the child keeps its prefab position.
    /// </summary>
    IEnumerator SpawnPortalDoors(int i, RoomGenerator _room, Vector3 roomOffset)
    {
        yield return new WaitForSeconds(0.5f);
        if(i != 0){

            GameObject go = Instantiate(pairOfPortals, new Vector3(0, 0, 0), Quaternion.identity);
            
            //offset
            int offSet = 0;

            //Portal
            float heightPoint = roomOffset.y - 20 + 1.5f;
            Vector3 spawnPoint = new Vector3(0, heightPoint, 0);

            for (int j = 0; j < 250; j++)
            {
                int width = _room.map.width;
                int height = _room.map.height;

                spawnPoint = new Vector3(Random.Range(-width / 2 + offSet, width / 2 - offSet), heightPoint, Random.Range(-height / 2 + offSet, height / 2 - offSet));
                Debug.DrawRay(spawnPoint, Vector3.down * 3, Color.red, 15);
                Debug.DrawRay(spawnPoint, Vector3.forward * -3, Color.blue, 15);

                if (
                Physics.Raycast(spawnPoint, Vector3.down, 3, LayerMask.GetMask("Solid", "Default")) && Physics.OverlapSphere(spawnPoint, 12, LayerMask.GetMask("Portal")).Length == 0 && !Physics.Raycast(spawnPoint, Vector3.forward, -3, LayerMask.GetMask("Solid", "Default")) 
                && Physics.OverlapSphere(spawnPoint, 1.4f, LayerMask.GetMask("Solid", "Default")).Length == 0
                )
                {
                    go.transform.GetChild(0).transform.position = spawnPoint;
                    break;
                }
            }

            int offSet2 = 0;

            //Portal
            float heightPoint2 = roomOffset.y + 1.5f;
            Vector3 spawnPoint2 = new Vector3(0, heightPoint2, 0);
            for (int j = 0; j < 250; j++)
            {
                int width = _room.map.width;
                int height = _room.map.height;

                spawnPoint2 = new Vector3(Random.Range(-width / 2 + offSet2, width / 2 - offSet2), heightPoint2, Random.Range(-height / 2 + offSet2, height / 2 - offSet2));
                Debug.DrawRay(spawnPoint2, Vector3.down * 3, Color.red, 15);
                Debug.DrawRay(spawnPoint2, Vector3.forward * 3, Color.blue, 15);

                if (
                Physics.Raycast(spawnPoint2, Vector3.down, 3, LayerMask.GetMask("Solid", "Default")) && Physics.OverlapSphere(spawnPoint2, 12, LayerMask.GetMask("Portal")).Length == 0 && !Physics.Raycast(spawnPoint, Vector3.forward, 3, LayerMask.GetMask("Solid", "Default")) && 
                Physics.OverlapSphere(spawnPoint2, 1.4f, LayerMask.GetMask("Solid", "Default")).Length == 0
                )
                {
                    go.transform.GetChild(1).transform.position = spawnPoint2;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Turns the current room type's scores into probabilities; for example, scores 1, 1 and 2
    /// become probs 0.25, 0.25 and 0.5.
    /// </summary>
    void Setup()
    {
        float total = 0.0f;
        for (int i = 0; i < dungeonLevels[currLevel].roomTypes[roomType].rooms.Length; i++)
        {
            total += dungeonLevels[currLevel].roomTypes[roomType].rooms[i].score;
        }

        for (int i = 0; i < dungeonLevels[currLevel].roomTypes[roomType].rooms.Length; i++)
        {
            dungeonLevels[currLevel].roomTypes[roomType].rooms[i].prob = dungeonLevels[currLevel].roomTypes[roomType].rooms[i].score / total;
        }
    }

    /// <summary>
    /// Same normalisation across the level's room types, using the scores that UpdateProbRoomTypes
    /// keeps adjusting.
    /// </summary>
    void Setup_RoomType()
    {
        float total = 0.0f;
        for (int i = 0; i < dungeonLevels[currLevel].roomTypes.Length; i++)
        {
            total += dungeonLevels[currLevel].roomTypes[i].score;
        }
        for (int i = 0; i < dungeonLevels[currLevel].roomTypes.Length; i++)
        {
            dungeonLevels[currLevel].roomTypes[i].prob = dungeonLevels[currLevel].roomTypes[i].score / total;
        }
    }

    /// <summary>
    /// Roulette pick: each prob is subtracted from a uniform value until the value is no longer
    /// positive, then the index steps back one. With probs 0.5, 0.3 and 0.2 and val 0.6, the value
    /// goes to 0.1 and then -0.2 with i = 2, and i-- returns room 1.
    /// </summary>
    RoomInfo PickRoomInfo()
    {
        Setup();

        int i = 0;
        float val = Random.Range(0.0f, 1.0f);
        while (val > 0)
        {
            val = val - dungeonLevels[currLevel].roomTypes[roomType].rooms[i].prob;
            i++;
        }
        i--;
        return dungeonLevels[currLevel].roomTypes[roomType].rooms[i].roomInfo;
    }

    /// <summary>
    /// Same roulette selection over room types, returning the index that GenerateDungeon stores in
    /// roomType.
    /// </summary>
    public int PickRoomTypeIndex()
    {
        Setup_RoomType();

        int i = 0;
        float val = Random.Range(0.0f, 1.0f);
        while (val > 0)
        {
            val = val - dungeonLevels[currLevel].roomTypes[i].prob;
            i++;
        }
        i--;
        return i;
    }

    /// <summary>
    /// Example with two types at score 1, scoreToIncrease 0.1 and scoreToReduce 0.5: picking type 1
    /// leaves type 0 at 1.1 and type 1 at 0.5, so type 1's next chance is 0.5 / 1.6 ≈ 0.31.
    /// </summary>
    public void UpdateProbRoomTypes(int _roomType)
    {
        for (int i = 0; i < dungeonLevels[currLevel].roomTypes.Length; i++)
        {
            if (i != _roomType)
            {
                dungeonLevels[currLevel].roomTypes[i].score += dungeonLevels[currLevel].roomTypes[i].scoreToIncrease;
                dungeonLevels[currLevel].roomTypes[i].score = Mathf.Clamp(dungeonLevels[currLevel].roomTypes[i].score, 0, 5);
            }
        }
        // Type 0 is never reduced when it is picked, though it still gains whenever another type
        // is picked.
        if (_roomType != 0)
        {
            dungeonLevels[currLevel].roomTypes[_roomType].score -= dungeonLevels[currLevel].roomTypes[_roomType].scoreToReduce;
            dungeonLevels[currLevel].roomTypes[_roomType].score = Mathf.Clamp(dungeonLevels[currLevel].roomTypes[_roomType].score, 0, 5);
        }
    }

    /// <summary>
    /// Sets the current level's name, then plays the Show state on levelNameAnim.
    /// </summary>
    public void ShowLevelName()
    {
        levelNameText.text = dungeonLevels[currLevel].levelName;
        levelNameAnim.Play("Show");
    }

    public void AddDoorFromList(DungeonDoor _door)
    {
        dungeonDoorsList.Add(_door);
    }
    
    /// <summary>
    /// Called when a door opens. It only raises the opened count and leaves dungeonDoorsList
    /// unchanged, so the list size stays the total used below.
    /// </summary>
    public void RemoveDoorFromList(DungeonDoor _door)
    {
        currOpenedDoors++;

        string text = string.Empty;
        // With 10 doors, 6 opened gives 0.6 and shows "4"; at 7 opened the ratio reaches 0.7 and a
        // random line from randomDoorsTextArray is shown instead.
        if((float)currOpenedDoors / dungeonDoorsList.Count  >= 0.7f){
            text = randomDoorsTextArray[Random.Range(0, randomDoorsTextArray.Length)];
        }else{
            text = (dungeonDoorsList.Count - currOpenedDoors).ToString();
        }
        ShowMonsterDialogue.instance.ShowMonsterText(text, Color.white, 0.18f, 1.5f);

        // Opening the last registered door reloads the active scene.
        if(currOpenedDoors >= dungeonDoorsList.Count){
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    /// <summary>
    /// Shows opened over total, for example 3/10.
    /// </summary>
    public void UpdateDoorsLeftText(){
        doorsLeftText.text = currOpenedDoors.ToString() + "/" + dungeonDoorsList.Count.ToString();
    }
}

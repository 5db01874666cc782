/*
 * Builds a room at this object's position from a randomly chosen map texture in roomInfo, in timed
 * passes inside the GenerateLevel coroutine. Pixels matching a terrain entry get a floor and a
 * ceiling tile. The wall pass then raycasts beside each such tile and stacks wall pieces on edges
 * with no Solid collider below. The prop pass rolls per-pixel spawns, picked by weighted score.
 * Finally the terrain objects are marked static and, half a second later, merged by the child
 * MeshCombiner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CreativeSpore.SuperTilemapEditor;

public class RoomGenerator : MonoBehaviour
{
    public RoomInfo roomInfo;

    public Transform terrainTrans;
    public Transform propTrans;

    [HideInInspector]
    public RoomGenerator prevRoom;
    [HideInInspector]
    public RoomGenerator nextRoom;

    [HideInInspector]
    public List<Transform> groundTilesList = new List<Transform>();

    [HideInInspector]
    public Texture2D map;

    Vector3 roomOffset;

    MeshCombiner meshCombiner;

    void Awake()
    {
        meshCombiner= GetComponentInChildren<MeshCombiner>();    
    }

    // Start is called before the first frame update
    void Start()
    {
        // Every tile position is offset by the room's position at start, so rooms placed apart
        // generate in their own area.
        roomOffset = transform.position;
        StartCoroutine("GenerateLevel");
    }

    public IEnumerator GenerateLevel()
    {
        yield return new WaitForSeconds(0.25f);
        // +++ pick map +++
        map = roomInfo.possibleMaps[Random.Range(0, roomInfo.possibleMaps.Length)];

        // Room height in tiles is the base height plus a perk value from DungeonEvolver. It sets
        // the ceiling height and the number of wall pieces.
        int mapHeight = roomInfo.mapHeight + DungeonEvolver.instance.GetPerk_Int(0);

        // +++ Get Map info +++
        int width = map.width;
        int height = map.height;

        // +++ Get Offset to generate map in the center of the origin +++
        int mapOffsetX = Mathf.RoundToInt((width / 2f) - 0.5f);
        int mapOffsetZ = Mathf.RoundToInt((height / 2f) - 0.5f);

        // +++ Generate Ground and Ceiling +++
        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                Color c = map.GetPixel(x, z);

                foreach (RoomInfo.MapPixel mapPixel in roomInfo.terrainArray)
                {
                    if (c == mapPixel.pixel)
                    {
                        GameObject _bg = null;

                        // Each floor tile moves the player onto it with 50% chance, so the player
                        // ends on the last tile whose roll passed. If none pass, the player is not
                        // moved.
                        if(Random.value <= 0.5f)
                        {
                            PlayerMovement.instance.TpPlayer(new Vector3(x + -mapOffsetX, 0.8f, z + -mapOffsetZ) + roomOffset);
                        }
                        
                        _bg = Instantiate(mapPixel.prefabGround, new Vector3(x + -mapOffsetX, 0, z + -mapOffsetZ) + roomOffset, mapPixel.prefabGround.transform.rotation);
                        _bg.transform.SetParent(terrainTrans);
                        groundTilesList.Add(_bg.transform);

                        _bg = Instantiate(mapPixel.prefabCeiling, new Vector3(x + -mapOffsetX, mapHeight, z + -mapOffsetZ) + roomOffset, mapPixel.prefabCeiling.transform.rotation);
                        _bg.transform.SetParent(terrainTrans);
                    }
                }
            }
        }

        yield return new WaitForSeconds(0.3f);

        // +++ Generate Walls +++
        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                Color c = map.GetPixel(x, z);

                foreach (RoomInfo.MapPixel mapPixel in roomInfo.terrainArray)
                {
                    if (c == mapPixel.pixel)
                    {
                        Vector3 offset_Pos = new Vector3(0f, 0f, 0f);
                        Vector3 offset_Left_Right = new Vector3(0f, 0f, 0f);
                        Vector3 offset_Rot = new Vector3(0f, 0f, 0f);

                        // Covers the four sides +X, -X, +Z and -Z. offset_Pos is the neighbouring
                        // cell centre, offset_Left_Right the shared edge, and offset_Rot the turn
                        // applied after the prefab's own rotation.
                        for (int i = 0; i < 4; i++)
                        {
                            if (i == 0)
                            {
                                offset_Pos = new Vector3(1f, 0f, 0f);
                                offset_Left_Right = new Vector3(0.5f, 0f, 0f);
                                offset_Rot = new Vector3(0, 90, 0);
                            }
                            else if (i == 1)
                            {
                                offset_Pos = new Vector3(-1f, 0f, 0f);
                                offset_Left_Right = new Vector3(-0.5f, 0f, 0f);
                                offset_Rot = new Vector3(0, -90, 0);
                            }
                            else if (i == 2)
                            {
                                offset_Pos = new Vector3(0f, 0f, 1f);
                                offset_Left_Right = new Vector3(0f, 0f, 0.5f);
                                offset_Rot = new Vector3(0, 0, 0);
                            }
                            else if (i == 3)
                            {
                                offset_Pos = new Vector3(0f, 0f, -1f);
                                offset_Left_Right = new Vector3(0f, 0f, -0.5f);
                                offset_Rot = new Vector3(0, 180, 0);
                            }

							// A one-unit downward ray from the neighbour's centre marks an open
							// edge when it hits nothing on the Solid layer. Walls therefore appear
							// only where the neighbouring cell has no such collider.
							if (!Physics.Raycast(new Vector3(x + -mapOffsetX, 0.5f, z + -mapOffsetZ) + offset_Pos + roomOffset, Vector3.down, 1f, LayerMask.GetMask("Solid")))
							{
                                for (int height_Wall = 0; height_Wall < mapHeight; height_Wall++)
                                {
                                    GameObject _wall = mapPixel.prefabWall_Bottom;

                                    // Stack order is a bottom piece at level 0, mid pieces
                                    // between, and a top piece at mapHeight - 1. mapHeight 4 gives
                                    // bottom, mid, mid, top; mapHeight 1 gives a single top piece,
                                    // because the last check overrides the bottom.
                                    if (height_Wall >= 1 && height_Wall < mapHeight - 1)
                                    {
                                        _wall = mapPixel.prefabWall_Mid;
                                    }
                                    else if(height_Wall == mapHeight - 1)
                                    {
                                        _wall = mapPixel.prefabWall_Top;
                                    }


                                    GameObject wallObj = Instantiate(_wall,
                                        new Vector3(x + -mapOffsetX, .5f + height_Wall , z + -mapOffsetZ) + offset_Left_Right + roomOffset,
                                        _wall.transform.rotation);

                                    wallObj.transform.SetParent(terrainTrans);

                                    wallObj.transform.Rotate(offset_Rot);
                                }
                            }
                        }
                    }
                }
            }
        }

        // - - - Generate Props - - -
        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                Color c = map.GetPixel(x, z);

                for(int i = 0; i < roomInfo.pixelsProps.Length; i++)
                {
                    // Each props entry matching the color rolls its own probToSpawnInTile, so one
                    // pixel can spawn several props.
                    if(c == roomInfo.pixelsProps[i].pixel && Random.value <= roomInfo.pixelsProps[i].probToSpawnInTile)
                    {
                        RoomInfo.Prop _prop = PickProp(i);
                        Vector3 propPosition = new Vector3(x + -mapOffsetX, 0, z + -mapOffsetZ + 0.2f) + _prop.offset;
                        Vector3 playerPosition = PlayerHealth.instance.transform.position;
                        Vector3 worldPropPosition = propPosition + roomOffset;
                        // Props flagged destroyNearPlayer are skipped when their XZ distance to
                        // the player is under inRadiusToDestroy; height is ignored.
                        if (_prop.destroyNearPlayer && Vector2.Distance(new Vector2(playerPosition.x, playerPosition.z), new Vector2(worldPropPosition.x, worldPropPosition.z)) < _prop.inRadiusToDestroy){continue;}
                        GameObject createdProp = Instantiate(_prop.prefab, propPosition + roomOffset, Quaternion.identity);
                        // Random yaw between -randomRotation and randomRotation degrees.
                        createdProp.transform.Rotate(0, Random.Range(-_prop.randomRotation, _prop.randomRotation), 0);
                        createdProp.transform.SetParent(propTrans);
                    }
                }
            }
        }

        // +++ Set Floor static +++
        for (int i = 0; i < terrainTrans.childCount; i++)
        { terrainTrans.GetChild(i).gameObject.isStatic = true;}

        // +++ Combine Meshes +++
        Invoke("CombineMeshes", 0.5f);
    }

    /// <summary>
    /// Merges the generated meshes through the child MeshCombiner found in Awake. It runs by Invoke
    /// half a second after generation.
    /// </summary>
    void CombineMeshes()
    {
        meshCombiner.CombineMeshes(false);
    }

    /// <summary>
    /// Turns the scores of one props entry into probabilities that sum to 1: scores 1 and 3 give
    /// 0.25 and 0.75. It writes them into roomInfo and runs again on every pick.
    /// </summary>
    void Setup(int _pixelColor)
    {
        float totalScore = 0;

        for (int i = 0; i < roomInfo.pixelsProps[_pixelColor].propsArray.Length; i++)
        {
            totalScore += roomInfo.pixelsProps[_pixelColor].propsArray[i].score;
        }

        for (int i = 0; i < roomInfo.pixelsProps[_pixelColor].propsArray.Length; i++)
        {
            roomInfo.pixelsProps[_pixelColor].propsArray[i].prob = roomInfo.pixelsProps[_pixelColor].propsArray[i].score / totalScore;
        }
    }

    /// <summary>
    /// Roulette selection: subtracts each probability from a random value in [0, 1] until the value
    /// is no longer positive, then steps back to the entry that crossed zero. With probabilities
    /// 0.25 and 0.75 and a roll of 0.6, the value goes to 0.35 then -0.4. The index ends at 2 and
    /// steps back to 1, the second prop.
    /// </summary>
    public RoomInfo.Prop PickProp(int _pixelColor)
    {
        Setup(_pixelColor);

        int index                = 0;
        float currentProbability = Random.Range(0f, 1f);

        while (currentProbability > 0)
        {
            currentProbability -= roomInfo.pixelsProps[_pixelColor].propsArray[index].prob;
            index++;
        }

        index--;

        return roomInfo.pixelsProps[_pixelColor].propsArray[index];
    }

}

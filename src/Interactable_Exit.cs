/*
 * Controls the level exit, which stays closed until every required key is brought to it. On start,
 * it can shuffle the generated rooms, place one key item in each of the first rooms and record the
 * key indices still needed. Each key dropped into the trigger removes its index and updates the
 * icons, and the exit opens when none remain. TryExit then advances the level, records the held
 * item and regenerates the dungeon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Interactable_Exit : MonoBehaviour
{
    public UnityEvent onTravelEvent;
    public bool spawnKeys = true;
    public ItemInfo[] keysItemInfoArray;
    public AudioSource SFX_useKey, SFX_unlockExit;
    public GameObject[] keysIcons;
    /// <summary>
    /// Indices of keys still missing; index i matches keysItemInfoArray[i] and keysIcons[i].
    /// </summary>
    public List<int> keysNeededList = new List<int>();

    public bool canGoExit;

    void Start()
    {
        if (spawnKeys)
        {
            SetupExitKeys();
        }


    }

    void SetupExitKeys()
    {        
        int numberOfKeys = DungeonGenerator.instance.dungeonLevels[DungeonGenerator.instance.currLevel].numberOfKeys;
        List<RoomGenerator> rooms = DungeonGenerator.instance.roomsSpawned;

        // An in-place Fisher–Yates shuffle; the list is the generator's own object, so its room
        // order changes too.
        for (int i = 0; i < rooms.Count; i++)
        {
            // Copy the current item into the temporary variable
            var temp = rooms[i];

            // Pick a random index in the array
            int rand = Random.Range(i, rooms.Count);

            // Store the value at that random index into the current index
            rooms[i] = rooms[rand];

            // Store our temporary variable into that random index
            rooms[rand] = temp;
        }

        // numberOfKeys must not exceed the room count or the key arrays. Key i goes on a random
        // floor tile in shuffled room i, half a unit above it.
        for (int i = 0; i < numberOfKeys; i++)
        {
            keysNeededList.Add(i);
            Vector3 posToSpawn = Vector3.zero;
            posToSpawn = rooms[i].groundTilesList[Random.Range(0, rooms[i].groundTilesList.Count)].transform.position;
            ItemList.instance.SpawnItemPrefab(keysItemInfoArray[i], posToSpawn + new Vector3(0, 0.5f, 0), 1);
        }
        UpdateKeysIcons();


    }

    void UpdateKeysIcons()
    {
        for (int i = 0; i < keysIcons.Length; i++)
        {
            keysIcons[i].SetActive(false);
        }

        for (int i = 0; i < keysNeededList.Count; i++)
        {
            keysIcons[keysNeededList[i]].SetActive(true);
        }
    }


    public void TryExit()
    {
        // If keys were not spawned, canGoExit keeps whatever value it was given.
        if (!canGoExit) return;

        DungeonGenerator.instance.currLevel++;
        AudioManager2.instance.PlaySound("Prop_Exit_NextLevel");

        if (MSMoveObjects.instance.tempObject != null)
        {
            DungeonGenerator.instance.firstItemInHand = MSMoveObjects.instance.tempObject.GetComponent<Interactable_Item>().itemInfo;
        }
        DungeonGenerator.instance.GenerateDungeon();

        onTravelEvent.Invoke();
    }
    
    private void OnTriggerEnter(Collider other)
    {
        Interactable_Item item = other.GetComponent<Interactable_Item>();
        if (item != null)
        {
            // A key counts only while its index is still needed, so an extra or repeated key is
            // left in the world.
            if (item.itemInfo.itemID == 3 && keysNeededList.Contains(0)) //Brass Key
            {
                UseKey(0);
                Destroy(item.gameObject);
            }
            else if (item.itemInfo.itemID == 4 && keysNeededList.Contains(1)) //Silver Key
            {
                UseKey(1);
                Destroy(item.gameObject);
            }
            else if (item.itemInfo.itemID == 5 && keysNeededList.Contains(2)) //Porcelain Key
            {
                UseKey(2);
                Destroy(item.gameObject);
            }
            else if (item.itemInfo.itemID == 6 && keysNeededList.Contains(3)) //Golden Key
            {
                UseKey(3);
                Destroy(item.gameObject);
            }
        }
    }

    void UseKey(int _keyIndex)
    {

        keysNeededList.Remove(_keyIndex);

        SFX_useKey.Play();

        if(keysNeededList.Count <= 0)
        {
            canGoExit = true;
            SFX_unlockExit.Play();
        }

        UpdateKeysIcons();
    }



}

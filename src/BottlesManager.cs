/*
 * Keeps the single instance that tracks collected notes and queued letters and places message
 * bottles on water. SpawnBottle replaces any bottle already in the world with one carrying a note
 * from the first group that the day count unlocks and that still has notes not collected.
 * Registered letterboxes get a flag that is raised while the letter queue is non-empty.
 * AddBottleToInv moves an ID from that queue into the collected list and refreshes the flags.
 */
using System.Collections.Generic;
using UnityEngine;
using MyPooler;
using TMPro;

public class BottlesManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later instance replaces it.
    /// </summary>
    public static BottlesManager instance;

    public Prop_BottleMemory bottleMemory;

    [Space]
    public NotesGroup[] notesGroups;

    /// <summary>
    /// The one bottle this manager has placed; SpawnBottle destroys it before placing the next.
    /// </summary>
    Prop_BottleMemory currBottleInWorld;

    public List<Build_Letterbox> build_Letterboxes = new List<Build_Letterbox>();

    /// <summary>
    /// Holds item IDs, not letterList indices, with no duplicates and none already collected.
    /// </summary>
    public List<int> lettersToSpawnNext = new List<int>();

    public List<int> notesAlreadyInInv = new List<int>();

    public GameObject spawnBottleParticles;

    public ItemInfo[] letterList;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// _index points into letterList, but the value stored is that entry's itemID. An ID already
    /// queued or collected is ignored.
    /// </summary>
    public void AddLetterToSpawnNext(int _index)
    {
        if (!notesAlreadyInInv.Contains(letterList[_index].itemID) && !lettersToSpawnNext.Contains(letterList[_index].itemID))
        {
            lettersToSpawnNext.Add(letterList[_index].itemID);
        }
    }

    /// <summary>
    /// Every registered letterbox gets the same flag: true when at least one letter is queued.
    /// </summary>
    public void WeCanHaveLetterInBox()
    {
        if (GetLetterToBox() != null)
        {
            for (int i = 0; i < build_Letterboxes.Count; i++)
            {
                build_Letterboxes[i].ToggleStateFlag(true);
            }
        }
        else
        {
            for (int i = 0; i < build_Letterboxes.Count; i++)
            {
                build_Letterboxes[i].ToggleStateFlag(false);
            }
        }
    }

    /// <summary>
    /// Returns a random queued letter, using its item ID as an index into
    /// ItemList.instance.itemList, so IDs must match positions there. The letter stays queued until
    /// AddBottleToInv removes it.
    /// </summary>
    public ItemInfo GetLetterToBox()
    {
        if (lettersToSpawnNext.Count == 0)
        {
            return null;
        }

        int _index = Random.Range(0, lettersToSpawnNext.Count);
        int _itemIndex = lettersToSpawnNext[_index];

        ItemInfo _itemInfo = ItemList.instance.itemList[_itemIndex];

        return _itemInfo;
    }

    public void SpawnBottle()
    {
        if (currBottleInWorld != null)
        {
            Instantiate(spawnBottleParticles, currBottleInWorld.transform.position, Quaternion.identity);
            Destroy(currBottleInWorld.gameObject);
        }

        // _groupID moves in step with i. The loop stops at the first group, in array order, whose
        // daysToAppear is at most the current day count and that still has notes not collected, so
        // later groups wait until earlier ones are done. If no group qualifies, no bottle is
        // placed, although the old one was already removed.
        int _groupID = 0;
        for (int i = 0; i < notesGroups.Length; i++)
        {
            List<ItemInfo> _aviableNotesInGroup = new List<ItemInfo>();
            if (notesGroups[_groupID].daysToAppear <= DayNightCycle.instance.days)
            {
                ItemInfo[] _temp = notesGroups[_groupID].notesList;
                for (int j = 0; j < _temp.Length; j++)
                {
                    if (!notesAlreadyInInv.Contains(_temp[j].itemID))
                    {
                        _aviableNotesInGroup.Add(_temp[j]);
                    }
                }
            }

            if (_aviableNotesInGroup.Count > 0)
            {
                SpawnBottleInWorld(_aviableNotesInGroup[Random.Range(0, _aviableNotesInGroup.Count)]);
                break;
            }

            _groupID++;
        }
    }

    public void AddLetterbox(Build_Letterbox _build)
    {
        build_Letterboxes.Add(_build);
    }

    public void RemoveLetterbox(Build_Letterbox _build)
    {
        build_Letterboxes.Remove(_build);
    }

    void SpawnBottleInWorld(ItemInfo _itemInfo)
    {
        Vector3 _posToSpawn = GetRandomPos();

        if (_posToSpawn != Vector3.zero)
        {
            // The water hit supplies x and z; the height is fixed at -0.75.
            _posToSpawn.y = -.75f;
            currBottleInWorld = Instantiate(bottleMemory, _posToSpawn, Quaternion.identity);
            currBottleInWorld.noteItemInfo = _itemInfo;

            Instantiate(spawnBottleParticles, currBottleInWorld.transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Up to 50 tries: pick an unlocked isle generator and one of its blocks at random, then cast
    /// down from 50 above a point up to one full block scale off the block's centre in x and z. The
    /// point is taken only when nothing on Solid or Floor lies below within 150 but Water does, so
    /// the spot is over open water. Otherwise Vector3.zero is returned.
    /// </summary>
    public Vector3 GetRandomPos()
    {
        Vector3 _pos = Vector3.zero;

        IsleParentGenerator currIslandGenerator = IslandsManager.instance.currIsleParentGenerator;

        RaycastHit hit;
        for (int _pickAValidIsle = 0; _pickAValidIsle < 50; _pickAValidIsle++)
        {
            List<IsleGenerator> _temp = new List<IsleGenerator>();
            for (int i = 0; i < currIslandGenerator.isleGenerators.Count; i++)
            {
                if (currIslandGenerator.isleGenerators[i].unlocked)
                {
                    _temp.Add(currIslandGenerator.isleGenerators[i]);
                }
            }

            int _getIslandIndex = Random.Range(0, _temp.Count);

            Transform _blockToSpawn = _temp[_getIslandIndex].blocks[Random.Range(0, _temp[_getIslandIndex].blocks.Count)];

            Vector3 _triggerPos = new Vector3(Random.Range(-_blockToSpawn.localScale.x, _blockToSpawn.localScale.x), 50, Random.Range(-_blockToSpawn.localScale.z, _blockToSpawn.localScale.z));

            if (!Physics.Raycast(_blockToSpawn.transform.position + _triggerPos, Vector3.down, out hit, 150, LayerMask.GetMask("Solid", "Floor")))
            {
                if (Physics.Raycast(_blockToSpawn.transform.position + _triggerPos, Vector3.down, out hit, 150, LayerMask.GetMask("Water")))
                {
                    _pos = hit.point;
                    break;
                }
            }
        }

        return _pos;
    }

    #region Archipelago


    /// <summary>
    /// Records the ID as collected, drops it from the letter queue, and refreshes the letterbox
    /// flags. The achievement call runs once the collected list holds 8 or more entries, and again
    /// on each later add.
    /// </summary>
    public void AddBottleToInv(int _itemID)
    {
        notesAlreadyInInv.Add(_itemID);
        lettersToSpawnNext.Remove(_itemID);

        if (notesAlreadyInInv.Count >= 8)
        {
            SteamIntegration.instance.UnlockAchievement("My journey", 44);
        }

        WeCanHaveLetterInBox();
    }

    /// <summary>
    /// Same test as WeCanHaveLetterInBox, but goes through the letterboxes' load path.
    /// </summary>
    public void UpdateFromLoad()
    {
        if (GetLetterToBox() != null)
        {
            for (int i = 0; i < build_Letterboxes.Count; i++)
            {
                build_Letterboxes[i].ToggleFromLoad(true);
            }
        }
        else
        {
            for (int i = 0; i < build_Letterboxes.Count; i++)
            {
                build_Letterboxes[i].ToggleFromLoad(false);
            }
        }
    }
    #endregion

    [System.Serializable]
    public class NotesGroup
    {
        /// <summary>
        /// The group becomes eligible once DayNightCycle.instance.days reaches this value.
        /// </summary>
        public int daysToAppear;
        public ItemInfo[] notesList;
    }
}

/*
 * Holds a count of how many times each perk has been taken, in perksActive, indexed to match
 * floppyDiskPerksInfos. It offers the count as an int, as a bool or as a choice of two ints, and
 * it picks which perk to offer next. Other components query it through the shared instance, for
 * example DialogueManager reads perk 11.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DungeonEvolver : MonoBehaviour
{
    public static DungeonEvolver instance;

    public FloppyDiskPerksInfo[] floppyDiskPerksInfos;
    /// <summary>
    /// Each element is a stack count. 0 means the perk is not owned, and higher values mean it was
    /// taken several times.
    /// </summary>
    public int[] perksActive;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }

    public void AddPerk(int _index)
    {
        print(_index + "         AAAAAAAAAAAAAAAAAAA");
        // There is no upper limit, so taking the same perk again raises its level by one.
        perksActive[_index]++;
    }

    public int GetPerk_Int(int _index)
    {
        return perksActive[_index];
    }
    public bool GetPerk_Bool(int _index)
    {
        // Any count of 1 or more counts as owned, whatever the level.
        if (perksActive[_index] < 1) return false;
        return true;
    }
    public int GetPerk_CustomInt(int _index, int _returnTrue = 1, int _returnFalse = 0)
    {
        // This lets callers turn ownership straight into a number. For example,
        // GetPerk_CustomInt(3, 2, 1) gives 2 when perk 3 is owned and 1 when it is not.
        if (perksActive[_index] < 1) return _returnFalse;
        return _returnTrue;
    }

    /// <summary>
    /// Chooses at random among perks never taken; once every perk is owned, among all perks, as
    /// they stack.
    /// </summary>
    public int GetPerkIndex()
    {
        List<int> availablePerkIndex = new List<int>();

        for (int i = 0; i < perksActive.Length; i++)
        {
            // Only perks with a count of exactly 0 are candidates for the first pick.
            if (perksActive[i] == 0) availablePerkIndex.Add(i);
        }

        if (availablePerkIndex.Count == 0) return Random.Range(0, perksActive.Length);
        return availablePerkIndex[Random.Range(0, availablePerkIndex.Count)];
    }
}

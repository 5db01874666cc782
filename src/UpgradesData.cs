/*
 * Holds the upgrade tiers and unlock flags, indexed by upgrade index. The Get functions read a
 * tier unless its index is in blockedSkillsList, in which case they report 0 or false. The count
 * functions total the tiers and unlock flags, and SaveData_Upgrades writes skillsTiers to save
 * slot 1 through an ES3File.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradesData : MonoBehaviour
{
    public static UpgradesData instance;

    public bool loadStart_upgrades;

    public bool[] skillsUnlocked;
    public int[] skillsTiers;

    public List<int> blockedSkillsList;

    // Indices the int-indexed callers leave free (they use 0, 1 and 3-48).
    public enum UpgradeType { CreditGain = 2, PlayerCanSpawnRings = 49 }
    public enum UpgradeID { BIG_BuildPortableStackExceptStorage = 50 }

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {

    }

    #region Get() Functions
    public bool GetUpgrade_Bool(int _index)
    {
        if (!blockedSkillsList.Contains(_index))
        {
            // Any tier of 1 or higher counts as owned.
            if (skillsTiers[_index] >= 1)
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    public bool GetUpgrade_Bool(UpgradeID _id)
    {
        return GetUpgrade_Bool((int)_id);
    }

    public int GetUpgrade_Int(int _index)
    {
        if (blockedSkillsList.Contains(_index))
        {
            return 0;
        }
        else
        {
            return skillsTiers[_index];
        }
    }

    public float GetUpgrade_Float(int _index)
    {
        if (blockedSkillsList.Contains(_index))
        {
            return 0;
        }
        else
        {
            // Returns the tier itself as a float; no other value is looked up.
            return skillsTiers[_index];
        }
    }

    public int GetTotalSkillsBought()
    {
        int totalBought = 0;
        for (int i = 0; i < skillsTiers.Length; i++)
        {
            // Tier 1 adds nothing and each tier above it adds one, so tiers {0, 1, 3} total 2.
            if (skillsTiers[i] >= 2)
            {
                totalBought += skillsTiers[i] - 1;
            }
        }

        return totalBought;
    }

    public int GetTotalSkillsUnlocked()
    {
        int totalBought = 0;
        for (int i = 0; i < skillsUnlocked.Length; i++)
        {
            if (skillsUnlocked[i])
            {
                totalBought++;
            }
        }

        return totalBought;
    }
    #endregion

    #region Save&Load
    public void LoadData()
    {

    }

    void dawda()
    {
        InventoryManager.instance.UpdateChangeInventoryMode();
    }

    public int GetDreamPoints()
    {
        int saveIndex = 1;
        ES3File saveFile = new ES3File("SaveFile" + (saveIndex).ToString() + ".es3");

        // Reads from slot 1's file, and returns 0 when the key is absent.
        int dreamPointsAmount = saveFile.Load<int>("UpgradesData.instance.dreamPoints", 0);

        return dreamPointsAmount;
    }

    public void SaveData_Upgrades()
    {
        int saveIndex = 1;
        ES3File saveFile = new ES3File("SaveFile" + (saveIndex).ToString() + ".es3");

        saveFile.Save<int[]>("UpgradesData.instance.skillsTiers", skillsTiers);

        // Sync writes the cached ES3File to storage; without it, the save stays only in memory.
        saveFile.Sync();
    }
    #endregion
}

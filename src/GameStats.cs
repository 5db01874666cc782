/*
 * Counts gameplay statistics in statsArray and asks SteamIntegration to unlock achievements when
 * the creature-kill, resource-destroy and shiny-resource counts reach set thresholds, while also
 * adding up frame time spent on the island. Awake publishes the component as the static instance.
 * Callers raise a counter through the AddStat_ methods, and each of these checks its thresholds
 * right away. After a load, updateStats_FromLoad checks the kill and resource thresholds again
 * from the loaded counts. statsArray must be long enough for every index that is used.
 */
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

public class GameStats : MonoBehaviour
{
    public static GameStats instance;
    public Stat[] statsList;
    public int[] statsArray;
    public bool[] achievementsUnlocked;
    public float progressPercentage;
    public TextMeshProUGUI globalPercentageText;

    //Kills
    public int[] creaturesKilledInTotal;

    public float timeInIsland;

    // statsArray indices; 4 is one the int-indexed callers leave free (0-3, 6, 8, 9 are taken).
    public enum gameStats { MerchantsFound = 4 }

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        // Time.deltaTime is scaled, so this stops growing while Time.timeScale is 0.
        timeInIsland += Time.deltaTime;
    }

    public void UpdateGameStatsFromLoad()
    {

    }

    public void UpdateGameStats()
    {

    }

    private string GetStatsPercentage()
    {
        // "F1" keeps one decimal, so 42.37 becomes "42.4%". With GetStatsNumber as shown, the
        // result is "0.0%".
        return GetStatsNumber().ToString("F1") + "%";
    }

    public float GetStatsNumber()
    {
        return 0;
    }

    public void AddStat(int _index, int _quantity = 1)
    {

    }

    public void AddStats(int _index, int _quantity = 1)
    {

        // _index must be a valid statsArray index, or the array access throws.
        statsArray[_index] += _quantity;
    }

    #region STATS
    //0
    public void AddStat_CreatureKills()
    {
        statsArray[0]++;
        UpdateStat_CreatureKills();
    }

    private void UpdateStat_CreatureKills()
    {
        // The thresholds are nested, so a single call at 150 kills requests Hunter, Creature
        // Slayer and Pest Control Specialist together. Every call past 25 requests the lower
        // achievements again.
        if (statsArray[0] >= 25)
        {
            SteamIntegration.instance.UnlockAchievement("Hunter", 12);
            if (statsArray[0] >= 75)
            {
                SteamIntegration.instance.UnlockAchievement("Creature Slayer", 13);
                if (statsArray[0] >= 150)
                {
                    SteamIntegration.instance.UnlockAchievement("Pest Control Specialist", 14);
                    if (statsArray[0] >= 250)
                    {
                        SteamIntegration.instance.UnlockAchievement("Wildlife Hunter", 15);
                    }
                }
            }
        }
    }

    //1
    public void AddStat_ResourceDestroy()
    {
        statsArray[1]++;
        UpdateStat_ResourceDestroy();
    }

    private void UpdateStat_ResourceDestroy()
    {
        if (statsArray[1] >= 500)
        {
            SteamIntegration.instance.UnlockAchievement("Resource Scavenger", 18);
            if (statsArray[1] >= 2500)
            {
                SteamIntegration.instance.UnlockAchievement("Resource Demolisher", 19);
                if (statsArray[1] >= 5000)
                {
                    SteamIntegration.instance.UnlockAchievement("Resource Wrecker", 20);
                    if (statsArray[1] >= 10000)
                    {
                        SteamIntegration.instance.UnlockAchievement("Resource Devourer", 21);
                    }
                }
            }
        }
    }
    //2
    public void AddStat_ResourceDestroyShiny()
    {
        statsArray[2]++;
        // The test is equality, so the achievement is requested only on the increment that reaches
        // exactly 5, and updateStats_FromLoad never rechecks it.
        if (statsArray[2] == 5)
            SteamIntegration.instance.UnlockAchievement("Shiny!", 55);
    }

    //3
    public void AddStat_UsedCollectors()
    {
        statsArray[3]++;
    }

    #endregion


    public void AddKilledCreature(int _creatureID)
    {
        // The creature ID is used directly as an index, so it must fall within
        // creaturesKilledInTotal.
        creaturesKilledInTotal[_creatureID]++;
    }

    public void updateStats_FromLoad()
    {
        // Rechecks the thresholds from loaded counts without adding to them.
        UpdateStat_CreatureKills();
        UpdateStat_ResourceDestroy();
    }

    [System.Serializable]
    public class Stat
    {
        public string statName;
        public int statNum;
        public int statNumMax;

        public TextMeshProUGUI statText;
    }
}

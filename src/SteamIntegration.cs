/*
 * Keeps one persistent object that starts the Steam client, pumps its callbacks every frame and
 * shuts it down on disable. Init failures are caught, and SteamIsActive is set to false instead.
 * UnlockAchievement records the unlock in GameStats and triggers it on Steam. Other calls query or
 * clear achievements by ID.
 */
using Steamworks;
using Steamworks.Data;
using UnityEngine;

public class SteamIntegration : MonoBehaviour
{
    public static SteamIntegration instance;
    public bool SteamIsActive;

    private const uint steamAppIdPlaceholder = 480;

    private void Awake()
    {
        // A second copy destroys its own GameObject, and the first one stays as instance across
        // scene loads.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        try
        {
            SteamClient.Init(steamAppIdPlaceholder);
            PrintYourName();
            SteamUserStats.OnAchievementProgress += AchievementChanged;
            SteamIsActive = true;

        }
        catch (System.Exception e)
        {
            SteamIsActive = false;
            Debug.Log(e);
        }

    }

    void AchievementChanged(Achievement ach, int currentProgress, int progress)
    {
        if (ach.State)
        {
            Debug.Log(ach.Name + " WAS UNLOCKED!");
        }
    }

    void PrintYourName()
    {
        Debug.Log(SteamClient.Name);
    }

    // Update is called once per frame
    void Update()
    {
        // Steam callbacks, including the OnAchievementProgress handler, run only when this is
        // pumped.
        SteamClient.RunCallbacks();
    }

    private void OnDisable()
    {
        // Only the kept instance shuts Steam down; a destroyed duplicate must not.
        if (instance == this) SteamClient.Shutdown();
    }

    public void UnlockAchievement(string ID, int ach_Index)
    {
        if (!SteamIsActive)
            return;

        Steamworks.Data.Achievement achievement = new Steamworks.Data.Achievement(ID);
        // The local flag is set before the Steam trigger, so ach_Index must be a valid index into
        // achievementsUnlocked.
        GameStats.instance.achievementsUnlocked[ach_Index] = true;
        achievement.Trigger();
    }

    public void ClearAchievement(string ID)
    {
        Steamworks.Data.Achievement achievement = new Steamworks.Data.Achievement(ID);
        achievement.Clear();
        AudioManager2.instance.PlaySound("Cancel");
    }

    public bool AchievementState(string ID)
    {
        Steamworks.Data.Achievement achievement = new Steamworks.Data.Achievement(ID);
        return achievement.State;
    }
}

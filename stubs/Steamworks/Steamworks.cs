// Stand-in for Facepunch.Steamworks (SteamClient, SteamUserStats, SteamApps, Data.Achievement): no Steam; achievements kept in memory.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamClient
    {
        public static bool IsValid { get; private set; }
        /// <summary>
        /// Always "Player" here, where Facepunch.Steamworks returns the signed-in user's Steam
        /// persona name.
        /// </summary>
        public static string Name => "Player";

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            if (IsValid) throw new Exception("Calling SteamClient.Init but is already initialized");
            IsValid = true;
        }

        public static void RunCallbacks()
        {
            if (!IsValid) return;
            while (SteamUserStats.pending.Count > 0)
                SteamUserStats.OnAchievementProgress?.Invoke(SteamUserStats.pending.Dequeue(), 0, 0);
        }

        public static void Shutdown()
        {
            IsValid = false;
            SteamUserStats.pending.Clear();
        }
    }

    public static class SteamUserStats
    {
        public static Action<Data.Achievement, int, int> OnAchievementProgress;
        internal static readonly HashSet<string> unlocked = new HashSet<string>();
        internal static readonly Queue<Data.Achievement> pending = new Queue<Data.Achievement>();
    }

    public static class SteamApps
    {
        /// <summary>
        /// Always "english" here, where the library reports the language the game runs in on Steam.
        /// </summary>
        public static string GameLanguage => "english";
    }
}

namespace Steamworks.Data
{
    public struct Achievement
    {
        readonly string id;
        public Achievement(string name) { id = name; }

        public string Identifier => id;
        public string Name => id;
        public bool State => SteamClient.IsValid && SteamUserStats.unlocked.Contains(id);

        public bool Trigger(bool apply = true)
        {
            if (!SteamClient.IsValid) return false;
            if (SteamUserStats.unlocked.Add(id)) SteamUserStats.pending.Enqueue(this);
            return true;
        }

        public bool Clear()
        {
            if (!SteamClient.IsValid) return false;
            return SteamUserStats.unlocked.Remove(id);
        }
    }
}

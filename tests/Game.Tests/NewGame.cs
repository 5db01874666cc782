using System.IO;
using Start;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Starts a new game from the main menu's first slot, as the player does, in a fresh save folder and with a fixed random seed.</summary>
    public static class NewGame
    {
        public static string Start()
        {
            string dir = Path.Combine(Path.GetTempPath(), "GameTests", Path.GetRandomFileName());
            Application.SetPersistentDataPath(dir);
            Random.InitState(1);
            Host.Boot();
            Host.Run(0.5f);
            Host.Click("SaveSlot1");
            Host.Run(0.5f);
            Host.Click(Object.FindObjectOfType<UI_SaveFile>().gameObject);
            Host.Run(3f);
            return dir;
        }

        /// <summary>Saves from the pause menu, quits to the main menu and loads slot 1 again.</summary>
        public static void SaveQuitAndLoad(float runAfter = 3f)
        {
            PauseUI.instance.SaveManually();
            PauseUI.instance.Quit();
            Host.Run(3f);
            Host.Click("SaveSlot1");
            Host.Run(0.5f);
            Host.Click(Object.FindObjectOfType<UI_SaveFile>().gameObject);
            Host.Run(runAfter);
        }
    }
}

/*
 * Drives the main menu through the headless Host. Each test boots a fresh game against its own
 * temporary persistent-data folder, which can be seeded with a save in slot one. It then clicks
 * named UI objects, advances simulated time, and checks the active scene, the save panel and the
 * files on disk.
 */
using System.IO;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class MainMenuTests
    {
        static string BootClean(bool withSave)
        {
            // A random folder per call keeps each test's save files apart from every other run, so
            // a slot is empty unless this call writes it.
            string dir = Path.Combine(Path.GetTempPath(), "GameTests", Path.GetRandomFileName());
            Application.SetPersistentDataPath(dir);
            if (withSave)
            {
                // Seeds slot one with the values the load panel shows. 3725 seconds is 1 h 2 min 5
                // s, which the filled-slot test expects as "01:02", and 1500 credits is expected
                // as "1,500".
                var save = new ES3File("SaveFile1.es3");
                save.Save("GameStats.instance.timeInIsland", 3725f);
                save.Save("PlayerGarden.instance.credits", 1500);
                save.Save("DayNightCycle.instance.time", 0.5f);
                // Sync writes the cached keys to disk before Host.Boot reads the slots.
                save.Sync();
                Directory.CreateDirectory(Path.Combine(dir, "Screenshots"));
            }
            Host.Boot();
            Host.Run(1.5f);
            return dir;
        }

        [Fact]
        public void EmptySlotStartsANewGame()
        {
            BootClean(false);
            Assert.True(Host.Click("SaveSlot1"));
            Host.Run(0.5f);
            var panel = Object.FindObjectOfType<UI_SaveFile>();
            // An empty slot shows only the new-game group, and clicking the panel then loads the
            // game scene on the island named "Meadow".
            Assert.True(panel.newGameGroupGO.activeSelf);
            Assert.False(panel.loadGroupGO.activeSelf);
            Host.Click(panel.gameObject);
            Host.Run(3f);
            Assert.Equal("Scene_Game", Host.ActiveScene);
            Assert.Equal("Meadow", IslandsManager.instance.currIsleParentGenerator.name);
        }

        [Fact]
        public void FilledSlotShowsItsSaveAndIsCopiedThenDeleted()
        {
            string dir = BootClean(true);
            Host.Click("SaveSlot1");
            Host.Run(0.5f);
            var panel = Object.FindObjectOfType<UI_SaveFile>();
            Assert.True(panel.loadGroupGO.activeSelf);
            Assert.Equal("01:02", panel.timeText.text);
            Assert.Equal("1,500", panel.moneyText.text);

            // Duplicating writes slot two's file and lights its mini-slot icon. Deleting takes a
            // confirm click, then removes slot one's file and icon and closes the alert, all
            // without leaving the main menu.
            Assert.True(Host.Click("duplicateGO"));
            Assert.True(File.Exists(Path.Combine(dir, "SaveFile2.es3")));
            Assert.True(MainMenuManager.instance.miniSaveSlots[1].slotIconImage.gameObject.activeSelf);

            Assert.True(Host.Click("deleteFileGO"));
            Assert.True(Host.Click("DeleteConfirm"));
            Assert.False(File.Exists(Path.Combine(dir, "SaveFile1.es3")));
            Assert.False(MainMenuManager.instance.miniSaveSlots[0].slotIconImage.gameObject.activeSelf);
            Assert.False(MainMenuManager.instance.deleteAlertGO.activeSelf);
            Assert.Equal("Scene_MainMenu", Host.ActiveScene);
        }

        [Fact]
        public void ChoosingALanguageTranslatesTheMenuAndIsKept()
        {
            BootClean(false);
            Assert.True(Host.Click("Language Spanish"));
            Assert.Equal("Spanish", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.Equal("Jugar", MainMenuManager.instance.playButtonText.text);
            // The chosen language is stored as index 1 in PlayerPrefs, which is how the choice is
            // kept across boots.
            Assert.Equal(1, PlayerPrefs.GetInt("LanguageIndex"));
        }
    }
}

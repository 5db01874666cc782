/*
 * Checks that the game reaches slot one's save file and comes back from it. One test lets the
 * autosave timer run out and also saves by hand, then backdates a stored bell timestamp by an hour
 * and reloads through the main menu, checking credits, inventory, day count and block layout. The
 * other writes a truncated file into the slot and expects the menu to stay up and the file to be
 * moved aside.
 */
using System;
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveLoadTests
    {
        /// <summary>
        /// Opens slot one's panel and clicks it, then allows 3 s for the scene to load.
        /// </summary>
        static void ChooseSlot1()
        {
            Host.Click("SaveSlot1");
            Host.Run(0.5f);
            Host.Click(UnityEngine.Object.FindObjectOfType<UI_SaveFile>().gameObject);
            Host.Run(3f);
        }

        [Fact]
        public void GameIsAutoSavedAndSavedAndLoadsFromItsSlotWithTheBellsOfflineCredits()
        {
            string dir = NewGame.Start();
            PlayerGarden.instance.credits = 1234;
            InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[1], 7);
            InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[171], 1);
            DayNightCycle.instance.days = 3;
            Vector3[] blocks = IslandsManager.instance.currIsleParentGenerator.isleGenerators[0].blocks.Select(b => b.position).ToArray();
            PauseUI.instance.save_AutoSave = 1;
            PauseUI.instance.save_autoSaveNewFile = 0;
            // The autosave timer is set a tenth of a second short of 600, so the 0.5 s run below
            // triggers a save into the existing slot one.
            PauseUI.instance.timeToAutoSave = 599.9f;
            Host.Run(0.5f);
            Assert.Equal(1234, new ES3File("SaveFile1.es3").Load<int>("PlayerGarden.instance.credits"));
            PlayerGarden.instance.credits = 1234;
            PauseUI.instance.SaveManually();
            var save = new ES3File("SaveFile1.es3");
            // Backdates the bell's stored ticks by one hour before the reload.
            save.Save("Artifact.bell.ticks", DateTime.UtcNow.AddHours(-1).Ticks);
            save.Sync();

            PauseUI.instance.Quit();
            Host.Run(3f);
            Assert.Equal("Scene_MainMenu", Host.ActiveScene);
            ChooseSlot1();

            Assert.Equal("Scene_Game", Host.ActiveScene);
            Assert.Empty(Directory.GetDirectories(dir, "Failed Loads"));
            // The reload is expected to add 1800 to 1805 credits for that hour, on top of the 1234
            // that were saved.
            Assert.InRange(PlayerGarden.instance.credits, 1234 + 1800, 1234 + 1805);
            Assert.Equal(7, InventoryManager.instance.itemsInInv[1]);
            Assert.Equal(3, DayNightCycle.instance.days);
            // Block positions on the first isle part must match exactly, in the same order.
            Assert.Equal(blocks, IslandsManager.instance.currIsleParentGenerator.isleGenerators[0].blocks.Select(b => b.position));
        }

        [Fact]
        public void CorruptSlotIsReportedAndTheMenuReturns()
        {
            string dir = NewGame.Start();
            PauseUI.instance.SaveManually();
            PauseUI.instance.Quit();
            Host.Run(3f);
            // The file is cut off in the middle of a JSON object, so loading fails. The main menu
            // is expected to stay up, and exactly one file lands in "Failed Loads".
            File.WriteAllText(Path.Combine(dir, "SaveFile1.es3"), "{\"GameStats.instance.timeInIsland\":{\"__type\":\"float\",\"value\":5},\"DayNightCycle.instance.time\":");
            ChooseSlot1();

            Assert.Equal("Scene_MainMenu", Host.ActiveScene);
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "Failed Loads")));
        }
    }
}

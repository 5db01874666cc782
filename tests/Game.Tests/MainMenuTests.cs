using System.IO;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class MainMenuTests
    {
        static void BootClean()
        {
            Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "GameTests", Path.GetRandomFileName()));
            Host.Boot();
        }

        [Fact]
        public void PickingAnEmptySlotOffersANewGame()
        {
            BootClean();
            Assert.Equal("Scene_MainMenu", Host.ActiveScene);
            Host.Run(1.5f);
            Assert.True(Host.Click("SaveSlot1"));
            Host.Run(0.5f);
            var panel = Object.FindObjectOfType<UI_SaveFile>();
            Assert.Equal(0, panel.currMiniSaveSlot.slotIndex);
            Assert.True(panel.newGameGroupGO.activeSelf);
            Assert.False(panel.loadGroupGO.activeSelf);
        }
    }
}

using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class IslandTests
    {
        [Fact]
        public void NewGameGeneratesTheFirstIslandAndItsPropsGrow()
        {
            NewGame.Start();
            Assert.Equal("Scene_Game", Host.ActiveScene);
            var island = IslandsManager.instance.currIsleParentGenerator;
            Assert.Equal("Meadow", island.name);
            Assert.Equal(4, island.isleGenerators.Count);
            Assert.True(island.isleGenerators.Take(1).All(part => part.unlocked && part.blocks.Count == 9 && part.transform.position.y == 0));
            Assert.True(island.isleGenerators.Skip(1).All(part => !part.unlocked && part.transform.position.y == -200));
            Assert.True(FirstPersonControllerPosition().y >= 1);
            // The player is made above the island, so a new game is no fall into the sea (achievement 74 is the water's).
            Assert.False(GameStats.instance.achievementsUnlocked[74]);
            // The next biome's island starts hidden; the distant-islands option (On, Off, On, Off) shows it, then hides it again.
            IsleParentGenerator next = SaveDataGarden.instance.IPG_List[1].IsleParentGenerator;
            Assert.False(next.propsInIslandParent.gameObject.activeSelf);
            PauseUI.instance.Toggle_DistantIslands();
            PauseUI.instance.Toggle_DistantIslands();
            Assert.True(next.propsInIslandParent.gameObject.activeSelf);
            PauseUI.instance.Toggle_DistantIslands();
            Assert.True(!next.propsInIslandParent.gameObject.activeSelf && island.propsInIslandParent.gameObject.activeSelf);

            int props = island.propsInIslandParent.childCount;
            Host.Run(10f);
            Assert.True(island.propsInIslandParent.childCount > props);
        }

        static Vector3 FirstPersonControllerPosition() => TelviVel.FirstPersonController.FirstPersonController.instance.transform.position;
    }
}

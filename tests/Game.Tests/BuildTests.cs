/*
 * Places, crafts, researches and stores with the build system the way a player does. StartWith
 * gives the player items and stands them on a block of the current island, Look aims the camera,
 * and Place selects a build as the build menu does and taps the left mouse button. Mouse1 leaves
 * build mode, Mouse2 copies a build, and hand tool 0 with a left click dismantles what is aimed
 * at. Assertions read inventory counts after each step, so every cost and refund shows in the
 * numbers; Placed and Dropped find what was built and what was crafted.
 */
using System.Linq;
using EasyBuildSystem.Features.Runtime.Buildings.Placer;
using Start;
using TelviVel.FirstPersonController;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BuildTests
    {
        static InventoryManager Inventory => InventoryManager.instance;

        // A new game whose player holds the given items (the first pickup shows the build menu's icon)
        // and stands in the middle of a block, looking down at the ground ahead.
        static void StartWith(params (int item, int quantity)[] items)
        {
            NewGame.Start();
            foreach (var (item, quantity) in items) Inventory.AddItemToInv(GameContent.Items[item], quantity);
            InvAlertNewItem.instance.ToggleBackpack(true);
            // Teleporting to the centre of blocks[4] at its top height puts the player on that
            // block's surface.
            Bounds block = IslandsManager.instance.currIsleParentGenerator.isleGenerators[0].blocks[4].GetComponent<Collider>().bounds;
            FirstPersonController.instance.Teleport(new Vector3(block.center.x, block.max.y, block.center.z));
            Look(0);
        }

        static void Look(float yaw, float pitch = 50)
        {
            // The angles are written straight to the controller; AddCameraPitch(0) and a 0.2 s run
            // follow before any tap, so the next click aims where asked.
            CameraController.instance.currentAngleX = pitch;
            CameraController.instance.currentAngleY = yaw;
            CameraController.instance.AddCameraPitch(0);
            Host.Run(0.2f);
        }

        // Places a build ahead of the player, turned to yaw, as the build menu's tile and a click do.
        static T Place<T>(T build, float yaw, float pitch = 50) where T : Component
        {
            Look(yaw, pitch);
            // Selecting the prefab's GardenItemInfo starts placing that build, and 0.2 s passes
            // before Mouse0 places it.
            Inventory.SelectBuildItem(build.GetComponent<GardenItem>().gardenItemInfo);
            Host.Run(0.2f);
            Host.Tap(KeyCode.Mouse0);
            // The result is looked up by name among placed items, because build itself is only the
            // template.
            return Placed(build.name).Last().GetComponent<T>();
        }

        // Crafted items drop by the build as item prefabs of the pool (still out, or already picked up and back in the pool).
        static bool Dropped(int item) => Object.FindObjectsOfType<ItemPrefab>(true).Any(drop => drop.itemInfo == GameContent.Items[item]);

        /// <summary>
        /// Items not marked objectPlaced are left out.
        /// </summary>
        static GardenItem[] Placed(string name) => Object.FindObjectsOfType<GardenItem>().Where(g => g.objectPlaced && g.gardenItemInfo.itemName == name).ToArray();

        [Fact]
        public void ABuildIsChosenPlacedCopiedPaintedAndDismantled()
        {
            // Each floor costs 2 of item 1: 10 becomes 8 after the first, 6 after the copy, and
            // dismantling one refunds 2 (back to 8) and lowers buildsNumberBuilt to 1.
            StartWith((1, 10), (2, 9));
            GardenItemInfo floor = GameScene.Floor.gardenItemInfo;
            Host.Tap(KeyCode.B);
            Host.Click(Inventory.buildingsGroupTrans.GetChild(0).gameObject);
            Host.Click(Inventory.buildsParent.GetComponentsInChildren<UI_BuildRecipe>().First(r => r.buildInfo == floor).gameObject);
            Host.Run(0.2f);
            Host.Tap(KeyCode.Mouse0);
            Assert.Single(Placed("Floor"));
            Assert.Equal(8, Inventory.itemsInInv[1]);
            Assert.Equal(1, PlayerGardenInventory.instance.buildsNumberBuilt[floor.buildIndex]);

            // Mouse1 leaves build mode; Mouse2 then returns to PLACE mode with a floor, so turning
            // 90 degrees and clicking places a second one.
            Host.Tap(KeyCode.Mouse1);
            Assert.Equal(BuildingPlacer.BuildMode.NONE, BuildingPlacer.Instance.GetBuildMode);
            Host.Tap(KeyCode.Mouse2);
            Assert.Equal(BuildingPlacer.BuildMode.PLACE, BuildingPlacer.Instance.GetBuildMode);
            Look(90);
            Host.Tap(KeyCode.Mouse0);
            Assert.Equal(2, Placed("Floor").Length);
            Assert.Equal(6, Inventory.itemsInInv[1]);

            InteractManager.instance.SetupChangeHandTool(0);
            Host.Tap(KeyCode.Mouse0);
            Assert.Single(Placed("Floor"));
            Assert.Equal(8, Inventory.itemsInInv[1]);
            Assert.Equal(1, PlayerGardenInventory.instance.buildsNumberBuilt[floor.buildIndex]);

            Look(0);
            // ToggleMenu for item 64 opens the materials, and the second tile is picked.
            BuildsMaterialManager.instance.ToggleMenu(true, GameContent.Items[64]);
            Host.Click(BuildsMaterialManager.instance.materialParent.GetComponentsInChildren<UI_BuildsMaterial>()[1].gameObject);
            // A brush put away restyles nothing.
            InteractManager.instance.SetupChangeHandTool(1);
            InteractManager.instance.ResetHandTool(1);
            // The reset brush leaves item 2 at 9. Once equipped, a click sets materialIndex 1 on
            // the floor ahead and spends 3 of item 2.
            Host.Tap(KeyCode.Mouse0);
            Assert.Equal(9, Inventory.itemsInInv[2]);
            InteractManager.instance.SetupChangeHandTool(1);
            Host.Tap(KeyCode.Mouse0);
            var custom = Placed("Floor")[0].GetComponent<BuildCustomizer>();
            Assert.Equal(1, custom.materialIndex);
            Assert.Equal(6, Inventory.itemsInInv[2]);

            // Passing false opens the colours instead; with tool 2, the second colour tile yields
            // materialColorIndex 2.
            BuildsMaterialManager.instance.ToggleMenu(true, GameContent.Items[64], false);
            Host.Click(BuildsMaterialManager.instance.materialParent.GetComponentsInChildren<UI_BuildsColor>()[1].gameObject);
            InteractManager.instance.SetupChangeHandTool(2);
            Host.Tap(KeyCode.Mouse0);
            Assert.Equal(2, custom.materialColorIndex);
        }
    

        [Fact]
        public void AWorkbenchCraftsTheChosenQuantityAndCancelRefundsTheRest()
        {
            // Placing the workbench takes 5 of item 1 (30 to 25).
            StartWith((1, 30), (2, 20), (317, 1));
            Build_Craft workbench = Place(GameScene.Workbench, 0);
            Assert.Equal(25, Inventory.itemsInInv[1]);
            workbench.interactable.Interact();
            Assert.Equal(2, PlayerGarden.instance.inMenu);
            // After CraftMore, starting takes 4 of item 1 at once (25 to 21). After 2.5 s one item
            // 64 is crafted and dropped, and Cancel gives back 2 (21 to 23) and clears currItem.
            Host.Click(CraftManager.instance.craftRecipeParent.GetComponentInChildren<UI_CraftRecipe>().gameObject);
            Host.Click("CraftMore");
            Host.Click("CraftStart");
            Assert.Equal(21, Inventory.itemsInInv[1]);
            Host.Run(2.5f);
            Assert.Equal(1, CraftManager.instance.craftedTimesList[64]);
            Assert.True(Dropped(64));
            Host.Click("CraftCancel");
            Assert.Equal(23, Inventory.itemsInInv[1]);
            Assert.Null(workbench.currItem);
            CraftManager.instance.CloseMenu();

            // Placing and using the fuser take 7 of item 2 in all (20 to 13). The celestial view
            // uses up the single item 317, drops item 66 at once and item 65 after 1.5 s more.
            Build_Fuser fuser = Place(GameScene.Fuser, 90);
            fuser.interactable.Interact();
            Assert.Equal(13, Inventory.itemsInInv[2]);
            Build_CelestialView view = Place(GameScene.CelestialView, 180);
            view.interactable.Interact();
            Assert.Equal(0, Inventory.itemsInInv[317]);
            Assert.True(Dropped(66));
            Host.Run(1.5f);
            Assert.True(Dropped(65));
        }
    

        [Fact]
        public void ResearchTakesCreditsAndUnlocksTheRecipeInTheBuildMenu()
        {
            StartWith((2, 20));
            GardenItemInfo view = GameScene.CelestialView.gardenItem.gardenItemInfo;
            Build_Research station = Place(GameScene.Research, 0);
            // Credits go up by 100 first, so the 50 that research takes are there.
            PlayerGarden.instance.AddCredits(100);
            int credits = PlayerGarden.instance.credits;
            station.interactable.Interact();
            Assert.Equal(7, PlayerGarden.instance.inMenu);
            Host.Click("ResearchSlot0");
            Host.Click("ResearchStart");
            Assert.Equal(credits - 50, PlayerGarden.instance.credits);

            // Cancel gives back all 50. Started again, the recipe is still locked after 2 s,
            // unlocked by 3.5 s, and its build menu icon turns white.
            station.interactable.Interact();
            Host.Click("ResearchCancel");
            Assert.Equal(credits, PlayerGarden.instance.credits);
            Host.Click("ResearchSlot0");
            Host.Click("ResearchStart");
            Host.Run(2f);
            Assert.Equal(0, ResearchManager.instance.recipesUnlocked[view.buildIndex]);
            Host.Run(1.5f);
            Assert.Equal(1, ResearchManager.instance.recipesUnlocked[view.buildIndex]);

            Host.Tap(KeyCode.B);
            Host.Click(Inventory.buildingsGroupTrans.GetChild(0).gameObject);
            Assert.Equal(Color.white, Inventory.buildsParent.GetComponentsInChildren<UI_BuildRecipe>().First(r => r.buildInfo == view).iconImage.color);
        }
    

        [Fact]
        public void AChestTakesAndGivesBackItemsWholeOrSplit()
        {
            // The chest costs 4 of item 1 (40 to 36), and ChestDepositAll moves all 36 into it.
            StartWith((1, 40), (2, 20));
            Build_Chest chest = Place(GameScene.Chest, 0);
            chest.gardenItem.interactable.Interact();
            Assert.Equal(9, PlayerGarden.instance.inMenu);
            Host.Click("ChestDepositAll");
            Assert.Equal(36, chest.itemsInChest[1]);
            Assert.Equal(0, Inventory.itemsInInv[1]);

            // Clicking the chest slot for item 1 opens the split menu; a slider at 0.25 returns 36
            // * 0.25 = 9 and leaves 27.
            Host.Click(UI_ChestManager.instance.invSlotsParent.GetComponentsInChildren<UI_InvSlotChest>().First(slot => slot.itemInfo.itemID == 1).gameObject);
            UI_SplittingMenu.instance.slider.value = 0.25f;
            Host.Click("SplitAccept");
            Assert.Equal(9, Inventory.itemsInInv[1]);
            Assert.Equal(27, chest.itemsInChest[1]);

            // Quick stack sends those 9 back (36 again). Take all empties the chest and returns
            // all 36, while item 2 ends at its starting 20.
            Host.Click("ChestQuickStack");
            Assert.Equal(36, chest.itemsInChest[1]);
            Host.Click("ChestTakeAll");
            Assert.Empty(chest.itemsInChest);
            Assert.Equal(36, Inventory.itemsInInv[1]);
            Assert.Equal(20, Inventory.itemsInInv[2]);
        }

        [Fact]
        public void ACopiedChestIsPastedWithOneOfEachOfItsItemsFromTheInventory()
        {
            StartWith((1, 20), (2, 5));
            Build_Chest chest = Place(GameScene.Chest, 0);
            // AddItemToChest fills the chest without taking from the inventory, as the totals
            // below show.
            chest.AddItemToChest(1, 3);
            chest.AddItemToChest(2, 3);
            Host.Tap(KeyCode.Mouse1);
            Host.Tap(KeyCode.Mouse2);
            Look(90);
            Host.Tap(KeyCode.Mouse0);
            // The copy costs another 4 of item 1 plus one of each kind the original holds: item 1
            // ends at 20 - 4 - 4 - 1 = 11 and item 2 at 5 - 1 = 4.
            Build_Chest copy = Placed("Chest").Select(g => g.GetComponent<Build_Chest>()).Single(c => c != chest);
            Assert.Equal(1, copy.itemsInChest[1]);
            Assert.Equal(1, copy.itemsInChest[2]);
            Assert.Equal(20 - 4 - 4 - 1, Inventory.itemsInInv[1]);
            Assert.Equal(4, Inventory.itemsInInv[2]);
        }

        [Fact]
        public void CollectorSupplierAndStackerFeedAnInfiniteWorkbench()
        {
            StartWith((1, 40), (2, 20));
            Build_Stacker stacker = Place(GameScene.Stacker, 90);
            Build_Supplier supplier = Place(GameScene.Supplier, 180);
            Build_Collector collector = Place(GameScene.Collector, 45, 40);
            Build_Craft workbench = Place(GameScene.Workbench, 270);
            // The supplier's chest has to be in the workbench's list of nearby chests for it to
            // feed crafts.
            Assert.Contains(supplier.chest, workbench.chestsNearList);

            // Three of item 2 dropped above the collector are in its chest after 2.5 s; 12 s later
            // two have moved on to the supplier and one remains.
            ItemList.instance.SpawnItemPrefab(GameContent.Items[2], collector.transform.position + Vector3.up * 1.5f, 3);
            Host.Run(2.5f);
            Assert.Equal(3, collector.build_Chest.itemsInChest[2]);
            Host.Run(12f);
            Assert.Equal(2, supplier.chest.itemsInChest[2]);
            Assert.Equal(1, collector.build_Chest.itemsInChest[2]);

            // Interact2 and then Interact on the stacker move the player's 20 of item 2 into the
            // supplier (2 to 22).
            stacker.interactable.Interact2();
            stacker.interactable.Interact();
            Assert.Equal(22, supplier.chest.itemsInChest[2]);
            Assert.Equal(0, Inventory.itemsInInv[2]);

            // With skillsTiers[24] at 1, the infinite craft makes at least two item 65 in 2.5 s.
            // It draws at least 4 of item 2 from the supplier, since the player has none.
            UpgradesData.instance.skillsTiers[24] = 1;
            workbench.interactable.Interact();
            Host.Click(CraftManager.instance.craftRecipeParent.GetComponentsInChildren<UI_CraftRecipe>().First(recipe => recipe.itemInfo.itemID == 65).gameObject);
            Host.Click("CraftInfinite");
            Host.Run(2.5f);
            Assert.True(CraftManager.instance.craftedTimesList[65] >= 2);
            Assert.True(supplier.chest.itemsInChest[2] <= 22 - 4);
        }
    

        [Fact]
        public void BuildCostGrowsWithTheSquareOfTheNumberBuiltAndTheHammerUpgradeLowersIt()
        {
            // With 0 or 1 floors built, the base 10 is asked, and with 3 it is 13. skillsTiers[8]
            // at 2 brings 13 back to 10, and at 10 down to 1, the lowest value these checks
            // expect.
            NewGame.Start();
            GardenItemInfo floor = GameScene.Floor.gardenItemInfo;
            int[] built = PlayerGardenInventory.instance.buildsNumberBuilt;
            Assert.Equal(10, Inventory.QuantityNeeded(floor, 10));
            built[floor.buildIndex] = 1;
            Assert.Equal(10, Inventory.QuantityNeeded(floor, 10));
            built[floor.buildIndex] = 3;
            Assert.Equal(13, Inventory.QuantityNeeded(floor, 10));
            UpgradesData.instance.skillsTiers[8] = 2;
            Assert.Equal(10, Inventory.QuantityNeeded(floor, 10));
            UpgradesData.instance.skillsTiers[8] = 10;
            Assert.Equal(1, Inventory.QuantityNeeded(floor, 10));
        }

        [Fact]
        public void CraftAndResearchTimesShrinkWithTheCraftSpeedUpgrade()
        {
            StartWith((1, 10));
            PlayerGarden.instance.AddCredits(100);
            // With skillsTiers[3] at 2, item 64 takes 1.4 s on a workbench and research slot 0
            // takes 2.1 s, both checked to three decimals on instantiated, unplaced builds.
            UpgradesData.instance.skillsTiers[3] = 2;
            Build_Craft workbench = Object.Instantiate(GameScene.Workbench);
            workbench.SetItemToCraft(GameContent.Items[64], 1);
            Assert.Equal(1.4f, workbench.timeToCraft, 3);
            Build_Research station = Object.Instantiate(GameScene.Research);
            station.SetItemToCraft(0);
            Assert.Equal(2.1f, station.timeToCraft, 3);
        }
    

        [Fact]
        public void AnElectrifiedVacuumIsEmptiedToThePlayerByAFuelledReceptionTower()
        {
            StartWith((1, 10), (2, 12), (GameScene.Water, 5));
            // The vacuum gets power through the pole placed at 90 degrees and is listed among the
            // island's vacuums.
            Build_CollectorInv vacuum = Place(GameScene.Vacuum, 0);
            Place(GameScene.ElectricPole, 90);
            Build_ReceptionTower tower = Place(GameScene.ReceptionTower, 180);
            Assert.True(vacuum.isElectrified);
            Assert.Contains(vacuum, IslandsManager.instance.currIsleParentGenerator.vacuumsManager.build_Vacuums);

            // Four of item 64 dropped above the vacuum end up in its chest. The tower takes all 5
            // water as fuel and, within 3 s, moves those four to the player.
            ItemList.instance.SpawnItemPrefab(GameContent.Items[64], vacuum.transform.position + Vector3.up * 1.5f, 4);
            Host.Run(2.5f);
            Assert.Equal(4, vacuum.build_Chest.itemsInChest[64]);
            tower.interactable.Interact();
            Assert.Equal(5, tower.currQuantity);
            Assert.Equal(0, Inventory.itemsInInv[GameScene.Water]);
            Host.Run(3f);
            Assert.Empty(vacuum.build_Chest.itemsInChest);
            Assert.Equal(4, Inventory.itemsInInv[64]);

            // With its pole dismantled, one 12 units off, within the scan but out of reach, leaves it unpowered.
            Place(GameScene.ElectricPole, 270).transform.position = vacuum.transform.position + Vector3.right * 12;
            // Looking at yaw 90 again aims at the first pole, which hand tool 0 then dismantles.
            Look(90);
            InteractManager.instance.SetupChangeHandTool(0);
            Host.Tap(KeyCode.Mouse0);
            Host.Run(0.1f);
            Assert.False(vacuum.isElectrified);
        }
    

        [Fact]
        public void BuildsNearAWorkbenchAddRecipesAndAFuelledThrottleSpeedsItUp()
        {
            StartWith((1, 30), (2, 20), (GameScene.Water, 3));
            Build_Craft workbench = Place(GameScene.Workbench, 0);
            // The UnlockNearCrafts build beside the workbench adds item 67 to its recipes, and the
            // throttle takes all 3 water as fuel.
            Place(GameScene.UnlockNearCrafts, 90);
            Assert.Contains(GameContent.Items[67], workbench.finalCraftRecipesList);
            Build_Throttle throttle = Place(GameScene.Throttle, 180);
            throttle.interactable.Interact();
            Assert.Equal(3, throttle.currQuantity);

            workbench.interactable.Interact();
            Host.Click(CraftManager.instance.craftRecipeParent.GetComponentsInChildren<UI_CraftRecipe>().First(recipe => recipe.itemInfo.itemID == 67).gameObject);
            // Crafting item 67 finishes within 5.5 s, even with the menu closed.
            Host.Click("CraftStart");
            CraftManager.instance.CloseMenu();
            Host.Run(5.5f);
            Assert.Equal(1, CraftManager.instance.craftedTimesList[67]);
        }
    }
}

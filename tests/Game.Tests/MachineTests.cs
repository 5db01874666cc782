/*
 * Integration tests for the island machines. Every test first calls the static Start helper,
 * because the singletons used by the other helpers (IslandsManager, InventoryManager, PauseUI,
 * DayNightCycle, ItemList) come from the game it begins. Each test then places builds with Place
 * and props with Prop, puts items in the player's hand with Hold, and calls Host.Run. It checks
 * the machines' public fields and the dropped item totals that Dropped counts across the scene.
 */
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MachineTests
    {
        /// <summary>
        /// Must run before anything else in a test, since Isle, Spot, Place and Hold all read
        /// singletons. The two PauseUI save fields are set to fixed values so every test starts
        /// from the same settings.
        /// </summary>
        static void Start()
        {
            NewGame.Start();
            Object.FindObjectOfType<HoldClickModeAtStart>().ToggleChill_On();
            PauseUI.instance.save_creditsNumber = -1;
            PauseUI.instance.save_pickupAlerts = 0;
        }

        /// <summary>
        /// Read fresh on every access, so after NewGame.SaveQuitAndLoad it returns the reloaded
        /// island rather than a reference into the unloaded one.
        /// </summary>
        static IsleParentGenerator Isle => IslandsManager.instance.currIsleParentGenerator;

        // On the second island part, beyond the reach of the pet that fetches drops near the player.
        static Vector3 Spot(Vector3 offset) => Isle.isleGenerators[1].blocks[4].position + Vector3.up * 2 + offset;

        /// <summary>Placed as a loaded build is: its prefab on the island, then placed there.</summary>
        static T Place<T>(string build, Vector3 offset) where T : Component
        {
            // First throws InvalidOperationException when no part has this identifier, so a
            // misspelled build name fails the test on this line.
            GardenItemInfo info = Builds.Parts.First(p => p.GetGeneralSettings.Identifier == build).GetGeneralSettings.gardenItemInfo;
            // The position is Spot(offset), two units above block 4 plus the offset. For example,
            // the heater at Vector3.right * 3 ends up three units along x from a plot placed at
            // Vector3.zero.
            GameObject go = Object.Instantiate(info.prefabToPlace, Spot(offset), Quaternion.identity, Isle.buildsInIsland);
            // PlaceItemToWorld runs only after the object exists under buildsInIsland, in the same
            // order a loaded build goes through.
            go.GetComponent<GardenItem>().PlaceItemToWorld(Isle);
            // Returns null if the prefab has no T, and the test then fails on its first use of the
            // result.
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Props go under propsInIslandParent, the parent that later tests search with
        /// GetComponentsInChildren for newly spawned props.
        /// </summary>
        static TakeOutResource Prop(TakeOutResource prefab, Vector3 offset) => Object.Instantiate(prefab, Spot(offset), Quaternion.identity, Isle.propsInIslandParent);

        /// <summary>
        /// The first possible crop prop of the seed item, used as a prefab that Prop clones for the
        /// breaker, extractor and devourer tests.
        /// </summary>
        static TakeOutResource Carrot => ItemList.instance.itemList[GameScene.Seed].cropPossibleProps[0].cropProp.GetComponent<TakeOutResource>();

        /// <summary>The item the player holds in the selected hotbar slot.</summary>
        static void Hold(int item, int quantity)
        {
            // The item is added to the inventory before the slot points at it, so Interact finds a
            // stock to spend, which the inventory asserts then see drop to 0.
            InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[item], quantity, false);
            // A new slot object is created on every call, so the selected slot always carries the
            // most recently held item.
            InventoryManager.instance.selectedHotbarSlot = new GameObject("Slot").AddComponent<UI_HotbarSlot>();
            InventoryManager.instance.selectedHotbarSlot.itemInfo = ItemList.instance.itemList[item];
            InventoryManager.instance.toolIndex = -1;
        }

        /// <summary>
        /// Sums quantities over every active ItemPrefab with this id and skips those without
        /// itemInfo. One stack of 2 and two stacks of 1 both count as 2.
        /// </summary>
        static int Dropped(int item) => Object.FindObjectsOfType<ItemPrefab>().Where(i => i.itemInfo != null && i.itemInfo.itemID == item).Sum(i => i.quantity);

        [Fact]
        public void SeedPlantedAndWateredGrowsIntoACropHarvestedForItsItems()
        {
            Start();
            // Set to 0.5 before planting. The next test shows a watered crop gains no ticks at 0.9
            // unless a heater is near.
            DayNightCycle.instance.time = 0.5f;
            var plot = Place<Build_CropPlot>("CropPlot", Vector3.zero);
            Hold(GameScene.Seed, 1);
            // The same Interact call plants while a seed is held and waters while water is held,
            // which is why Hold changes the item between the two calls.
            plot.interactable.Interact();
            Hold(GameScene.Water, 1);
            plot.interactable.Interact();
            // One water brings the plot to 30, and the seed stack drops to 0 because planting used
            // it.
            Assert.Equal(30, plot.waterLevel);
            Assert.Equal(0, InventoryManager.instance.itemsInInv[GameScene.Seed]);

            Host.Run(8f);
            GameObject ripe = plot.crops[0].readyToHarvestCrop;
            // Unity overloads == for destroyed objects, so these checks use == null rather than
            // Assert.Null. The later check passes once Destroy has taken effect.
            Assert.True(ripe != null);
            // A ripe crop has cleared cropItemInfo, so only readyToHarvestCrop marks it.
            Assert.Null(plot.crops[0].cropItemInfo);
            ripe.GetComponent<TakeOutResource>().TryTakeOut();
            Host.Run(0.5f);
            Assert.True(ripe == null);
            // Harvesting the one crop yields 2 crop items.
            Assert.Equal(2, Dropped(GameScene.Crop));
        }

        [Fact]
        public void CropsGrowOnlyWhenWateredAndByDayOrByNightNearAHeater()
        {
            Start();
            var plot = Place<Build_CropPlot>("CropPlot", Vector3.zero);
            // Seeds slot 0 directly, without going through the hand. With no water yet, the
            // daytime run adds no ticks.
            plot.AddSeeds_Structure(0, ItemList.instance.itemList[GameScene.Seed]);
            DayNightCycle.instance.time = 0.5f;
            Host.Run(3f);
            Assert.Equal(0, plot.crops[0].currTicks);

            plot.AddWater_Structure();
            DayNightCycle.instance.time = 0.9f;
            Host.Run(3f);
            // The crop is watered but it is night, so it gains no ticks even though water is
            // spent, as the level falling below 30 shows.
            Assert.Equal(0, plot.crops[0].currTicks);
            Assert.True(plot.waterLevel < 30);

            var heater = Place<Build_Heater>("Heater", Vector3.right * 3);
            // hasHeat is already true right after the heater is placed, with no run in between.
            Assert.True(plot.hasHeat);
            Host.Run(3f);
            Assert.True(plot.crops[0].currTicks >= 1);
            heater.GetComponent<GardenItem>().DelayDismantleStructure();
            // The dismantle is delayed, so time must pass before hasHeat clears.
            Host.Run(0.2f);
            Assert.False(plot.hasHeat);
        }

        [Fact]
        public void GrowingCropsAndFilledMachinesComeBackWithTheSavedGame()
        {
            Start();
            var plot = Place<Build_CropPlot>("CropPlot", Vector3.zero);
            plot.AddSeeds_Structure(0, ItemList.instance.itemList[GameScene.Seed]);
            // Nonzero ticks and capacity are set so that the load must restore values that differ
            // from a freshly placed build.
            plot.crops[0].currTicks = 2;
            plot.AddFertilizer_Structure(ItemList.instance.itemList[GameScene.Fertilizer]);
            Place<Build_SoilMiner>("SoilMiner", Vector3.right * 2).currCapacity = 12;
            NewGame.SaveQuitAndLoad(1f);

            // References from before the reload point at destroyed objects, so the plot and miner
            // are looked up again.
            plot = Object.FindObjectOfType<Build_CropPlot>();
            Assert.Equal(GameScene.Seed, plot.crops[0].cropItemInfo.itemID);
            Assert.Equal(2, plot.crops[0].currTicks);
            Assert.Equal(1, plot.fertilizerIndex);
            Assert.Equal(12, Object.FindObjectOfType<Build_SoilMiner>().currCapacity);
        }

        [Fact]
        public void PlanterSeedsFertilizesAndWatersPlotsFromItsChest()
        {
            Start();
            var plot = Place<Build_CropPlot>("CropPlot", Vector3.zero);
            var planter = Place<Build_Planter>("Planter", Vector3.right * 2);
            planter.chest.AddItemToChest(GameScene.Seed, 2);
            planter.chest.AddItemToChest(GameScene.Fertilizer, 2);
            planter.chest.AddItemToChest(GameScene.Water, 2);
            DayNightCycle.instance.time = 0.9f;
            Host.Run(12f);
            Assert.Equal(GameScene.Seed, plot.crops[0].cropItemInfo?.itemID);
            Assert.Equal(1, plot.fertilizerIndex);
            Assert.True(plot.waterLevel > 0);
            // Each of the three stacks goes from 2 to 1, one per action for the single plot.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { GameScene.Seed, GameScene.Fertilizer, GameScene.Water }.Select(planter.chest.GetQuantityFromItem));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void PlanterServesEveryPlotInItsRadiusInOneTick(int action)
        {
            Start();
            DayNightCycle.instance.time = 0.9f;
            var plots = new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back }.Select(side => Place<Build_CropPlot>("CropPlot", side * 2)).ToArray();
            var planter = Place<Build_Planter>("Planter", Vector3.zero);
            // The action index picks the item, and planter.actionIndex is set to the same index.
            int item = new[] { GameScene.Seed, GameScene.Fertilizer, GameScene.Water }[action];
            planter.chest.AddItemToChest(item, 5);
            planter.actionIndex = action;
            Host.Run(2.5f);
            // The predicate array is indexed by action, so it picks the check that matches the
            // item: planted, fertilized or watered. All four plots, two units away on each side,
            // must pass.
            Assert.Equal(4, plots.Count(plot => new[] { plot.crops[0].cropItemInfo != null, plot.fertilizerIndex == 1, plot.waterLevel > 0 }[action]));
            // 5 stocked minus 4 plots leaves 1, which shows that exactly one item went to each
            // plot.
            Assert.Equal(1, planter.chest.GetQuantityFromItem(item));
        }

        [Fact]
        public void SpreaderSpendsItsWaterGrowingPlantsOnBlocksAround()
        {
            Start();
            var spreader = Place<Build_Spreader>("Spreader", Vector3.zero);
            Hold(GameScene.Water, 1);
            spreader.interactable.Interact();
            Assert.Equal(1, spreader.currQuantity);
            Assert.Equal(0, InventoryManager.instance.itemsInInv[GameScene.Water]);
            // Runs in one-second steps until the water is used up, capped at 30 steps so a stuck
            // spreader fails the assert below instead of looping.
            for (int second = 0; second < 30 && spreader.currQuantity > 0; second++) Host.Run(1f);
            Assert.Equal(0, spreader.currQuantity);
            // Spending the water leaves a prop named Carrot among the island's props.
            Assert.Contains(Isle.propsInIslandParent.GetComponentsInChildren<TakeOutResource>(), p => p.propName == "Carrot");
        }

        [Fact]
        public void WateredAmplifierSpeedsUpItsIslandsPropsUntilTheWaterIsUsed()
        {
            Start();
            var amplifier = Place<Build_ResourceAmplifier>("ResourceAmplifier", Vector3.zero);
            Hold(GameScene.Water, 1);
            amplifier.interactable.Interact();
            Assert.True(amplifier.amplifierActive);
            Assert.Same(amplifier, Isle.resourceAmplifier);
            // While active, the amplifier registers on the island and halves the prop spawn
            // multiplier. Both are undone once the water is used.
            Assert.Equal(0.5f, Isle.timeToSpawnPropMult);
            for (int second = 0; second < 30 && amplifier.amplifierActive; second++) Host.Run(1f);
            Assert.Null(Isle.resourceAmplifier);
            Assert.Equal(1f, Isle.timeToSpawnPropMult);
        }

        [Fact]
        public void PlantGrowsThroughItsStagesAndIsCollectedIntoItsFinalModel()
        {
            Start();
            var plant = Place<GrowPlant>("GrowPlant", Vector3.zero);
            var model = plant.GetComponentInChildren<MeshFilter>();
            Host.Run(1.8f);
            // After 1.8 the model shows mesh index 1. After a further 1.5 the plant is in state 3
            // and has a canvas to interact with.
            Assert.Same(plant.meshList[1], model.mesh);
            Host.Run(1.5f);
            var canvas = plant.GetComponentInChildren<GrowPlantCanvas>();
            Assert.Equal(3, plant.currState);
            canvas.GetComponent<Interactable>().Interact();
            Host.Run(0.1f);
            Assert.Same(plant.finalMesh, model.mesh);
            // Collecting swaps in finalMesh and destroys the canvas, so the Unity == null check
            // holds.
            Assert.True(canvas == null);
        }

        [Fact]
        public void SoilMinerDrillsStoneHandedOverByHandAndByTheClicker()
        {
            Start();
            var miner = Place<Build_SoilMiner>("SoilMiner", Vector3.zero);
            Host.Run(2.5f);
            int drilled = miner.currCapacity;
            // The drilled amount may fall anywhere from 10 to 19 after 2.5, while energy is
            // exactly 24.
            Assert.InRange(drilled, 10, 19);
            Assert.Equal(24, miner.energy);
            miner.interactable.Interact();
            Assert.Equal(0, miner.currCapacity);
            // Interact empties the whole load into drops of item 2, the amount read before
            // emptying.
            Assert.Equal(drilled, Dropped(2));

            Place<Build_Clicker>("Clicker", Vector3.right * 2);
            // After the placed clicker, more of item 2 must drop than the hand emptied. The loop
            // stops as soon as the count grows.
            for (int second = 0; second < 30 && Dropped(2) == drilled; second++) Host.Run(1f);
            Assert.True(Dropped(2) > drilled);
        }

        [Fact]
        public void MinerStopsOutOfEnergyOrFullAndHandChargingRestartsIt()
        {
            Start();
            var miner = Place<Build_SoilMiner>("SoilMiner", Vector3.zero);
            // With energy 1, the miner drains during the run and stops, which makes it chargeable
            // by others.
            miner.energy = 1;
            Host.Run(2.5f);
            Assert.False(miner.canWork);
            Assert.True(miner.build_ChargeByOthers.canCharge);
            miner.interactable.Interact();
            Assert.False(miner.canWork);
            // The first hand interaction does not restart it. The second sets energy to 10 and
            // work resumes.
            miner.interactable.Interact();
            Assert.Equal(10, miner.energy);
            Assert.True(miner.canWork);

            Host.Run(6.5f);
            // The miner stops again at 25 capacity even though it still has energy.
            Assert.Equal(25, miner.currCapacity);
            Assert.False(miner.canWork);
        }

        [Theory]
        [InlineData("SoilMiner", typeof(Build_SoilMiner))]
        [InlineData("SoilMinerV2", typeof(Build_SoilMinerV2))]
        [InlineData("Vaporizer", typeof(Build_Vaporizer))]
        [InlineData("WaterPumpManual", typeof(Build_WaterPump_Manual))]
        public void AClickerEmptyingADrainedMachineLeavesItStopped(string build, System.Type type)
        {
            Start();
            // dynamic is used because the four types expose the same member names. The members are
            // bound at run time, so a missing one throws when it is reached.
            dynamic machine = Place<GardenItem>(build, Vector3.zero).GetComponent(type);
            machine.energy = 1;
            Host.Run(2.5f);
            Assert.True(machine.energy == 0 && machine.clickerReceiver.canClick);
            machine.clickerReceiver.onClickEvent.Invoke();
            Assert.False(machine.canWork);
        }

        [Fact]
        public void CollectionNetWaitsToBeEmptiedUnlessTheUpgradeFillsTheInventory()
        {
            Start();
            // Set to 1, this tier sends the net's catch straight to the inventory (2 seaweed), and
            // canTakeItem stays false.
            UpgradesData.instance.skillsTiers[4] = 1;
            var net = Place<Build_CollectionNet>("CollectionNet", Vector3.zero);
            Host.Run(2.5f);
            Assert.False(net.canTakeItem);
            Assert.Equal(2, InventoryManager.instance.itemsInInv[GameScene.Seaweed]);

            UpgradesData.instance.skillsTiers[4] = 0;
            // With the tier back at 0, the net holds its catch until Interact drops it, 2 seaweed
            // in all.
            Host.Run(2f);
            Assert.True(net.canTakeItem);
            net.interactable.Interact();
            Assert.False(net.canTakeItem);
            Assert.Equal(2, Dropped(GameScene.Seaweed));
        }

        [Fact]
        public void BeeHiveWorksOnlyOnABiomeItHasHoneyFor()
        {
            Start();
            var hive = Place<Build_BeeHive>("BeeHive", Vector3.zero);
            Host.Run(2.5f);
            Assert.Equal(1, hive.currCapacity);
            hive.interactable.Interact();
            Assert.Equal(1, Dropped(GameScene.Honey));

            hive.biomeIndex = 3;
            // Forcing biome 3 and rechecking compatibility stops production. Capacity stays 0
            // while GetBiomeItemDrop still returns item 158.
            hive.isBiomeCompatible = false;
            hive.CheckBiomeCompatible();
            Host.Run(2.5f);
            Assert.Equal(0, hive.currCapacity);
            Assert.Equal(158, hive.GetBiomeItemDrop().itemID);
        }

        [Fact]
        public void BreakerBreaksPropsInItsRadiusForTheirDropsAndSpendsEnergy()
        {
            Start();
            var breaker = Place<Build_BreakerManual>("BreakerManual", Vector3.zero);
            var carrot = Prop(Carrot, Vector3.right * 2);
            // Up to ten one-second steps, ending early once the carrot prop is destroyed.
            for (int second = 0; second < 10 && carrot != null; second++) Host.Run(1f);
            Assert.True(carrot == null);
            Assert.Equal(2, Dropped(GameScene.Crop));
            Assert.True(breaker.energy < 25);
        }

        [Fact]
        public void ExtractorsDrawOnlyOnCompatibleProps()
        {
            Start();
            var deposit = Prop(GameScene.OreDeposit, Vector3.right * 2);
            var carrot = Prop(Carrot, Vector3.left * 3);
            var oreExtractor = Place<Build_OreExtractor>("OreExtractor", Vector3.zero);
            Place<Build_ChlorophyllExtractor>("ChlorophyllExtractor", Vector3.left);
            Host.Run(1.5f);
            // The carrot is consumed for 1 chlorophyll. The deposit survives, yields 2 ore and is
            // the only entry in resourcesNear, and the ore extractor ends at energy 24.
            Assert.True(carrot == null);
            Assert.Equal(1, Dropped(GameScene.Chlorophyll));
            Assert.True(deposit != null);
            Assert.Equal(new[] { deposit }, oreExtractor.resourcesNear);
            Assert.Equal(2, Dropped(GameScene.Ore));
            Assert.Equal(24, oreExtractor.energy);
        }

        [Fact]
        public void DevourerFedAStarDevoursPropsIntoADarkStarThenStops()
        {
            Start();
            var devourer = Place<Build_Devourer>("Devourer", Vector3.zero);
            Prop(Carrot, Vector3.right * 2);
            Hold(GameScene.Star, 1);
            devourer.interactable.Interact();
            // Feeding takes the star from the inventory into fuel 1. That fuel is spent turning
            // the nearby prop into one dark star.
            Assert.Equal(1, devourer.currFuel);
            Assert.Equal(0, InventoryManager.instance.itemsInInv[GameScene.Star]);
            Host.Run(3f);
            Assert.Equal(1, Dropped(GameScene.DarkStar));
            Assert.Equal(0, devourer.currFuel);
        }

        [Fact]
        public void ElectrifierFedABatteryChargesPropsAndDrainedMachinesInItsRadius()
        {
            Start();
            var miner = Place<Build_SoilMiner>("SoilMiner", Vector3.left * 2);
            miner.energy = 0;
            miner.canWork = false;
            // The miner is drained by hand and marked chargeable, so only the electrifier can
            // restart it.
            miner.build_ChargeByOthers.canCharge = true;
            var deposit = Prop(GameScene.OreDeposit, Vector3.right * 2);
            var electrifier = Place<Build_ElectrifierManual>("ElectrifierManual", Vector3.zero);
            Hold(GameScene.Battery, 1);
            electrifier.interactable.Interact();
            Assert.True(electrifier.canWork);
            // Runs until the deposit is gone and the miner works again, capped at ten steps.
            for (int second = 0; second < 10 && (deposit != null || !miner.canWork); second++) Host.Run(1f);
            Assert.Contains(Isle.propsInIslandParent.GetComponentsInChildren<TakeOutResource>(), p => p.propName == "Charged Ore");
            // The charged deposit leaves a Charged Ore prop, and the miner's energy ends between
            // 20 and 25.
            Assert.InRange(miner.energy, 20, 25);
        }
    }
}

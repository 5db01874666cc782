/*
 * Registers the farming, producer and energy machine builds once, on the first scene setup, and
 * then makes sure the player's build counters can hold every build. Item(...) takes existing
 * entries in GameContent.Items and renames or retypes them for the new seeds, crops and outputs.
 * Resource(...) makes breakable props that drop those items. Machine<T>(...) builds each machine,
 * fills its component fields and joins its events. After creation, every biome block also spawns
 * carrot and ore deposit props. Order matters because later builds reuse item entries that earlier
 * calls named, such as Water and Chlorophyll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Start
{
    /// <summary>Farming, producer and energy machines: their builds, the seeds, crops and outputs (items 180-199).</summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Ids 180-192 are the items this file names; Water, Battery and Star point at entries
        /// outside that range, which the machines reuse as fuel or inputs.
        /// </summary>
        public const int Seed = 180, Crop = 181, Fertilizer = 182, Sand = 183, Cloud = 184, Honey = 185, CrabMeat = 186, Seaweed = 187, Clay = 188, Chlorophyll = 189, Ore = 190, DarkStar = 191, ChargedOre = 192, Water = 140, Battery = 4, Star = 166;
        /// <summary>
        /// Static, so it stays set across scenes, and SetupMachines builds the machines and block
        /// props only on its first call.
        /// </summary>
        static bool machinesMade;

        /// <summary>
        /// Machine appends the build type itself after these parts, so the build component is added
        /// last.
        /// </summary>
        static readonly Type[] producerParts = { typeof(Build_ClickerReceiver), typeof(Build_ChargeByOthers), typeof(rotateCube) };
        static readonly Type[] energyParts = { typeof(Build_RangeConfig), typeof(Build_ChargeByOthers) };
        /// <summary>
        /// Set only by EnergyMachines, so it and OreDeposit stay null until SetupMachines has run
        /// once.
        /// </summary>
        static TakeOutResource oreDeposit;

        static ItemInfo Item(int id, string name, ItemInfo.ItemType type = ItemInfo.ItemType.Material)
        {
            // The existing entry is changed in place and returned, so calling this twice for one
            // id keeps only the last name and type.
            ItemInfo item = GameContent.Items[id];
            item.itemName = name;
            item.itemType = type;
            return item;
        }

        /// <summary>A prop broken for the given item, like the tree.</summary>
        static TakeOutResource Resource(string name, ItemInfo drop)
        {
            var prop = GameContent.Resource(name, name, drop);
            // A health of 1 makes a single hit break the prop.
            prop.health = prop.currHealth = 1;
            // Equal bounds fix the drop at two items; the prop must already have at least one item
            // pool group.
            prop.itemPoolGroups[0].quantityToSpawn = new Vector2(2, 2);
            return prop;
        }

        /// <summary>A build whose fields point at its own parts, with its events joined to the methods of the same names the inspector would pick.</summary>
        static T Machine<T>(string name, string interact, params Type[] parts) where T : Component
        {
            // The build component is found on the object that Builds.Make returns, after the extra
            // parts have been added.
            T build = Builds.Make(name, null, parts.Append(typeof(T)).ToArray()).GetComponent<T>();
            // Each public field of a Component type, other than Transform, that is still unset (by
            // Unity's null test) gets the build's own component of that exact type. For example,
            // Build_Planter.chest receives the Build_Chest passed in the parts, which Farming then
            // uses as planter.chest.
            foreach (FieldInfo field in typeof(T).GetFields())
                if (typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(Transform) && field.GetValue(build) as Object == null && build.GetComponent(field.FieldType) is Component part && part != null) field.SetValue(build, part);
            // GardenItem and Interactable are not in the parts list, yet they are used below
            // without a null check, so every build must carry them.
            var item = build.GetComponent<GardenItem>();
            var use = build.GetComponent<Interactable>();
            Builds.On(use.onInteractEvent, build, interact);
            Builds.On(use.onInteract2Event, build, "TryRemoveFuel");
            Builds.On(use.onLookAtEvent, build, "UpdateKeyTips");
            Builds.On(use.onNotLookAtEvent, build, "HideViewPanel");
            Builds.On(item.onPlacedEvent, build, "SetBiome");
            Builds.On(item.onSaveGameEvent, build, "SaveData");
            Builds.On(item.onLoadGameEvent, build, "LoadData");
            // GetMethod searches only public members of T, so a non-public DropItemsFromBreak
            // falls back to ReturnItemsToPlayer.
            Builds.On(item.onBreakBuildEvent, build, typeof(T).GetMethod("DropItemsFromBreak") != null ? "DropItemsFromBreak" : "ReturnItemsToPlayer");
            // The explicit != null also applies Unity's overloaded null test, which the type
            // pattern alone does not.
            if (build.GetComponent<Build_ClickerReceiver>() is Build_ClickerReceiver receiver && receiver != null) Builds.On(receiver.onClickEvent, build, "TakeOutItemsFromClicker");
            if (build.GetComponent<Build_ChargeByOthers>() is Build_ChargeByOthers charge && charge != null)
            {
                Builds.On(charge.onChargeEvent, build, "ChargeByOthers");
                Builds.On(charge.onFullChargeEvent, build, "ChargeFullByOthers");
            }
            // Runs after every event has been joined, so the tree is wired with all listeners in
            // place.
            Wiring.WireTree(build.gameObject);
            return build;
        }

        /// <summary>
        /// Sets up the carrot seed and fertilizer, adds the workbench recipes, and builds the crop
        /// plot, heater, planter, spreader, grow plant and resource amplifier.
        /// </summary>
        static void Farming()
        {
            ItemInfo seed = Item(Seed, "Carrot Seed", ItemInfo.ItemType.Seed);
            seed.canBePlanted = true;
            seed.cropPlotType = 1;
            seed.cropMaxTicks = 3;
            // One empty mesh and a blank 1x1 texture for each of the three phases, matching
            // cropMaxTicks of 3.
            seed.cropPhases = Enumerable.Range(0, 3).Select(i => new ItemInfo.CropPhase { cropMesh = new Mesh(), cropTexture = new Texture2D(1, 1) }).ToArray();
            // Resource registers a "Carrot" prop that drops two Crop items, and the seed can only
            // grow into that prop.
            seed.cropPossibleProps = new[] { new ItemInfo.CropProp { cropProp = Resource("Carrot", Item(Crop, "Carrot")).propConfig, score = 1 } };
            ItemInfo fertilizer = Item(Fertilizer, "Fertilizer", ItemInfo.ItemType.Fertilizer);
            fertilizer.cropFertilizerIndex = 1;
            fertilizer.cropFertilizerDuration = 3;
            // The workbench makes the seeds and fertilizer from carrots, the battery from ore, a star from fallen star fragments (301)
            // and the celestial view's holy mushroom (317) from carrots and a star fragment.
            Workbench.craftRecipesList = Workbench.craftRecipesList.Concat(new[] { Recipe(Seed, "Carrot Seed", 1, (Crop, 1)), Recipe(Fertilizer, "Fertilizer", 2, (Crop, 2)), Recipe(Battery, "Battery", 2, (Ore, 2)), Recipe(Star, "Star", 3, (301, 3)),
                Recipe(317, "Holy Mushroom", 3, (Crop, 2), (301, 1)) }).ToArray();

            // The plot type 1 set below matches seed.cropPlotType, and the seed is placed when the
            // player interacts.
            var plot = Machine<Build_CropPlot>("CropPlot", "TryPlaceSeed");
            plot.cropPlotType = 1;
            var group = new GameObject("Crop", typeof(MeshFilter), typeof(MeshRenderer));
            group.transform.SetParent(plot.transform, false);
            group.SetActive(false);
            group.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            // A single crop slot, built on the inactive child group made above.
            plot.crops = new[] { new Build_CropPlot.Crop { cropGroup = group, cropMeshFilter = group.GetComponent<MeshFilter>(), cropMeshMaterial = group.GetComponent<MeshRenderer>() } };
            // The dry and wet lists share one array of three textures.
            plot.dryTexturesList = plot.wetTexturesList = Enumerable.Range(0, 3).Select(i => new Texture2D(1, 1)).ToArray();
            plot.waterParticles = Content.Prefab("Particle_Water", typeof(ParticleSystem));
            // These listeners are added after Machine has joined SetBiome and the break handler to
            // the same events.
            plot.gardenItem.onPlacedEvent.AddListener(plot.AddToIslandCropsList);
            plot.gardenItem.onPlacedEvent.AddListener(plot.FindNearAddicionalHeaters);
            plot.gardenItem.onBreakBuildEvent.AddListener(plot.RemoveToIslandCropsList);

            // The interact method is null because the heater has no interaction of its own; it
            // only reacts to placing and breaking.
            var heater = Machine<Build_Heater>("Heater", null, typeof(Build_RangeConfig));
            heater.GetComponent<GardenItem>().onPlacedEvent.AddListener(heater.UpdateHeat);
            heater.GetComponent<GardenItem>().onBreakBuildEvent.AddListener(heater.RemoveHeat);

            var planter = Machine<Build_Planter>("Planter", null, typeof(Build_RangeConfig), typeof(Build_Chest), typeof(rotateCube));
            planter.cropBuildMask = LayerMask.GetMask("Build");
            // The chest added through the parts shares the planter's garden item and tween, so its
            // save, load and break calls below act on the same placed object.
            planter.chest.gardenItem = planter.gardenItem;
            planter.chest.doSimpleTween = planter.doSimpleTween;
            // Interacting with the planter opens the chest's craft menu as well as calling any
            // interaction method Machine joined.
            planter.interactable.onInteractEvent.AddListener(planter.chest.OpenCraftMenu);
            planter.gardenItem.onSaveGameEvent.AddListener(planter.chest.SaveData);
            planter.gardenItem.onLoadGameEvent.AddListener(planter.chest.LoadData);
            planter.gardenItem.onBreakBuildEvent.AddListener(planter.chest.DropItemsFromBreak);

            var spreader = Machine<Build_Spreader>("Spreader", "TryEnterWater", typeof(Build_RangeConfig));
            // The spreader takes the Water entry as fuel; Producers gives that entry its name when
            // it sets up the pump.
            spreader.fuelInfo = GameContent.Items[Water];
            spreader.solidMask = LayerMask.GetMask("Solid");
            spreader.workingCurve = AnimationCurve.Linear(0, 0, 1, 1);

            var grow = Machine<GrowPlant>("GrowPlant", null);
            new GameObject("Model", typeof(MeshFilter)).transform.SetParent(grow.transform, false);
            grow.timeToGrow = 3;
            grow.meshList = Enumerable.Range(0, 3).Select(i => new Mesh()).ToArray();
            grow.finalMesh = new Mesh();
            // The canvas is a prefab of its own, not a child of the plant, and GrowPlant holds it
            // through growPlantCanvasPrefab.
            var canvas = Content.Prefab("GrowPlantCanvas", typeof(RectTransform), typeof(BoxCollider), typeof(Interactable), typeof(GrowPlantCanvas)).GetComponent<GrowPlantCanvas>();
            // The canvas floats at eye height above the plant and answers the look ray once "Ready!".
            canvas.gameObject.layer = LayerMask.NameToLayer("Interact");
            canvas.GetComponent<BoxCollider>().isTrigger = true;
            canvas.GetComponent<BoxCollider>().size = new Vector3(1, 0.6f, 1);
            // Places the canvas 1.5 units above the plant.
            grow.canvasOffset = new Vector3(0, 1.5f, 0);
            canvas.GetComponent<Interactable>().onInteractEvent.AddListener(canvas.CollectCrystals);
            Wiring.WireTree(canvas.gameObject);
            grow.growPlantCanvasPrefab = canvas;

            var amplifier = Machine<Build_ResourceAmplifier>("ResourceAmplifier", "TryEnterWater", typeof(Build_RangeConfig));
            amplifier.biomeIndex = -1;
            amplifier.workingCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // The amplifier's own garden item raises the ACH_Amplify call when the build is
            // placed.
            amplifier.gardenItem.onPlacedEvent.AddListener(amplifier.gardenItem.ACH_Amplify);
        }

        /// <summary>
        /// Builds the machines that produce items over time; each takes its outputs out through a
        /// clicker receiver.
        /// </summary>
        static void Producers()
        {
            var miner = Machine<Build_SoilMiner>("SoilMiner", "TakeOutItems", producerParts);
            // Equal bounds make every drill take the same time.
            miner.timeToDrill = new Vector2(2, 2);
            // Starts full, since maxEnergy is read from the new component.
            miner.energy = miner.maxEnergy;
            miner.solidLayer = LayerMask.GetMask("Solid");
            // Entry 2 is reused here and as the first loot of the V2 miner below.
            miner.stoneInfo = GameContent.Items[2];
            miner.sandInfo = Item(Sand, "Sand");

            var minerV2 = Machine<Build_SoilMinerV2>("SoilMinerV2", "TakeOutItems", producerParts);
            minerV2.timeToDrill = new Vector2(2, 2);
            minerV2.energy = minerV2.maxEnergy;
            minerV2.solidLayer = LayerMask.GetMask("Solid");
            minerV2.lootItemsInfo = new[] { GameContent.Items[2], Item(Clay, "Clay") };

            var vaporizer = Machine<Build_Vaporizer>("Vaporizer", "TakeOutItems", producerParts);
            vaporizer.timeToDrill = new Vector2(2, 2);
            vaporizer.energy = vaporizer.maxEnergy;
            vaporizer.cloudInfo = Item(Cloud, "Cloud");

            // The automatic pump has no charge part, so Machine joins no ChargeByOthers events for
            // it.
            var pump = Machine<Build_WaterPump>("WaterPump", "TakeOutItems", typeof(Build_ClickerReceiver), typeof(rotateCube));
            pump.timeToPump = new Vector2(2, 2);
            pump.canWork = true;
            pump.waterInfo = Item(Water, "Water");

            var manualPump = Machine<Build_WaterPump_Manual>("WaterPumpManual", "TryDoAction", producerParts);
            manualPump.timeToPump = new Vector2(2, 2);
            manualPump.canWork = true;
            manualPump.energy = manualPump.maxEnergy;
            // Reuses the Water entry named just above, so this must follow the automatic pump.
            manualPump.waterInfo = GameContent.Items[Water];

            var hive = Machine<Build_BeeHive>("BeeHive", "TakeOutItems", typeof(Build_ClickerReceiver));
            hive.timeToWork = new Vector2(2, 2);
            hive.canWork = true;
            hive.biomeDrop = new[] { new Build_BeeHive.BiomeDrop { biomeDropIndex = 0, honeyItemInfo = Item(Honey, "Honey") } };

            var trap = Machine<Build_CrabTrap>("CrabTrap", "TakeOutItems", typeof(Build_ClickerReceiver));
            trap.timeToWork = new Vector2(2, 2);
            trap.canWork = true;
            trap.quantityToSpawn = new Vector2(2, 2);
            // Creatures.Crab must already exist when Producers runs.
            trap.crabGO = Creatures.Crab.gameObject;
            trap.itemsPossibleDrops = new[] { new Build_CrabTrap.ItemDrop { itemInfo = Item(CrabMeat, "Crab Meat") } };

            var net = Machine<Build_CollectionNet>("CollectionNet", "TakeOutItem", typeof(Build_ClickerReceiver));
            net.minMaxTimeToCollect = new Vector2(2, 2);
            net.itemPoolGroups = new[] { new Build_CollectionNet.ItemDropGroup { quantityToSpawn = new Vector2(2, 2), itemPool = new[] { new Build_CollectionNet.ItemDrop { itemInfo = Item(Seaweed, "Seaweed") } } } };

            var clicker = Machine<Build_Clicker>("Clicker", null, typeof(Build_RangeConfig));
            clicker.speedToClick = 0.5f;
        }

        /// <summary>
        /// Builds the breakers, wear stations, extractors, electrifiers and devourer, and creates
        /// the ore deposit prop and its charged replacement.
        /// </summary>
        static void EnergyMachines()
        {
            var breaker = Machine<Build_Breaker>("Breaker", null, typeof(Build_RangeConfig));
            breaker.timeToBreak = new Vector2(1, 1);
            breaker.radius = 6;
            breaker.interactMask = LayerMask.GetMask("Interact");

            // energyParts has no clicker receiver, so these machines have no clicker take-out
            // path.
            var manualBreaker = Machine<Build_BreakerManual>("BreakerManual", "TryDoAction", energyParts);
            manualBreaker.timeToSearch = manualBreaker.timeToBreak = new Vector2(1, 1);
            manualBreaker.radius = 6;
            manualBreaker.energy = manualBreaker.maxEnergy;
            manualBreaker.interactMask = LayerMask.GetMask("Interact");

            var wear = Machine<Build_WearStation>("WearStation", "TryDoAction", energyParts);
            wear.radius = 6;
            wear.energy = wear.maxEnergy;
            wear.timeToAttack = 3;
            wear.interactMask = LayerMask.GetMask("Interact");

            var extractor = Machine<Build_ChlorophyllExtractor>("ChlorophyllExtractor", "TryDoAction", energyParts);
            extractor.timeToBreak = new Vector2(1, 1);
            // Matched by prop name, so "Carrot" must equal the name Resource was given in Farming.
            extractor.compatiblePropNames = new[] { "Carrot" };
            extractor.chlorophyllItemInfo = Item(Chlorophyll, "Chlorophyll");
            extractor.interactMask = LayerMask.GetMask("Interact");

            var oreExtractor = Machine<Build_OreExtractor>("OreExtractor", "TryDoAction", typeof(Build_RangeConfig));
            oreExtractor.timeToExtract = new Vector2(2, 2);
            oreExtractor.compatiblePropNames = new[] { "Ore Deposit" };
            oreExtractor.interactMask = LayerMask.GetMask("Interact");
            // One LineRenderer child per maxResources, read from the fresh component; with a
            // maxResources of 3 it makes three "Beam" objects under the extractor.
            oreExtractor.lrArray = Enumerable.Range(0, oreExtractor.maxResources).Select(i => new GameObject("Beam", typeof(LineRenderer))).Select(beam => { beam.transform.SetParent(oreExtractor.transform, false); return beam.GetComponent<LineRenderer>(); }).ToArray();
            oreExtractor.GetComponent<GardenItem>().onPlacedEvent.AddListener(oreExtractor.Setup);
            // Made after the extractor, which refers to the deposit only by the name "Ore
            // Deposit".
            oreDeposit = Resource("Ore Deposit", Item(Ore, "Ore"));

            // Electrifiers swap "Ore Deposit" props for a "Charged Ore" prop that drops
            // ChargedOre; the manual copy below shares the same replacement object.
            var charged = new[] { new Build_Electrifier.CompatibleProp { compatiblePropName = "Ore Deposit", propToReplaceGO = Resource("Charged Ore", Item(ChargedOre, "Charged Ore")).gameObject } };
            var electrifier = Machine<Build_Electrifier>("Electrifier", null, typeof(Build_RangeConfig), typeof(Build_ElectrifyBuilds));
            electrifier.timeToSearch = electrifier.timeToCharge = new Vector2(1, 1);
            electrifier.radius = 6;
            electrifier.interactMask = LayerMask.GetMask("Interact");
            electrifier.buildMask = LayerMask.GetMask("Build");
            electrifier.compatibleProps = charged;

            var manualElectrifier = Machine<Build_ElectrifierManual>("ElectrifierManual", "TryEnterFuel", typeof(Build_RangeConfig), typeof(Build_ElectrifyBuilds), typeof(rotateCube));
            manualElectrifier.timeToSearch = manualElectrifier.timeToCharge = new Vector2(1, 1);
            manualElectrifier.radius = 6;
            manualElectrifier.fuelInfo = GameContent.Items[Battery];
            manualElectrifier.interactMask = LayerMask.GetMask("Interact");
            manualElectrifier.buildMask = LayerMask.GetMask("Build");
            // The two CompatibleProp types are distinct, so each entry is copied field by field
            // into the manual electrifier's type.
            manualElectrifier.compatibleProps = charged.Select(c => new Build_ElectrifierManual.CompatibleProp { compatiblePropName = c.compatiblePropName, propToReplaceGO = c.propToReplaceGO }).ToArray();

            var voidStation = Machine<Build_WearStationVoid>("WearStationVoid", null, typeof(Build_RangeConfig));
            voidStation.radius = 6;
            voidStation.timeToAttack = 3;
            voidStation.interactMask = LayerMask.GetMask("Interact");

            var converter = Machine<Build_ChlorophyllConverter>("ChlorophyllConverter", "TryDoAction", energyParts);
            converter.timeToBreak = new Vector2(1, 1);
            converter.radius = 6;
            converter.compatiblePropNames = new[] { "Carrot" };
            // Reuses the entry that the chlorophyll extractor named above.
            converter.chlorophyllItemInfo = GameContent.Items[Chlorophyll];
            converter.interactMask = LayerMask.GetMask("Interact");

            var manualExtractor = Machine<Build_ChlorophyllExtractorManual>("ChlorophyllExtractorManual", "TryDoAction", typeof(Build_RangeConfig));
            manualExtractor.timeToExtract = new Vector2(2, 2);
            manualExtractor.compatiblePropNames = new[] { "Carrot" };
            manualExtractor.chlorophyllItemInfo = GameContent.Items[Chlorophyll];
            manualExtractor.interactMask = LayerMask.GetMask("Interact");

            // TryEnterFuel is the interact method here, and Star and DarkStar are set as its star
            // and dark star items below.
            var devourer = Machine<Build_Devourer>("Devourer", "TryEnterFuel", typeof(Build_RangeConfig), typeof(rotateCube));
            devourer.timeToAttack = 2;
            devourer.radius = 6;
            // Sets the star progress total to 1.
            devourer.totalStarProgress = 1;
            devourer.interactMask = LayerMask.GetMask("Interact");
            devourer.starInfo = GameContent.Items[Star];
            devourer.darkStarInfo = Item(DarkStar, "Dark Star");
        }

        /// <summary>
        /// Gives outside code the ore deposit prop; it stays null until SetupMachines has run.
        /// </summary>
        public static TakeOutResource OreDeposit => oreDeposit;

        /// <summary>
        /// Makes the machines and block props only once, but adjusts the player's inventory on
        /// every call.
        /// </summary>
        static partial void SetupMachines(List<GameObject> objects, GameObject player)
        {
            if (!machinesMade)
            {
                machinesMade = true;
                // Farming runs first because EnergyMachines matches the "Carrot" prop it creates,
                // and the spreader's Water entry is named later in Producers.
                Farming();
                Producers();
                EnergyMachines();
                // The biome's blocks grow carrots (the spreader's plants) and ore deposits (the ore extractor's and electrifiers' props) among their trees.
                TakeOutResource carrot = GameContent.Items[Seed].cropPossibleProps[0].cropProp.GetComponent<TakeOutResource>();
                // Each block gains one "Plant" entry and one "Ore" entry; the machinesMade flag
                // keeps these from being added again.
                foreach (Block block in objects.Get<ArchipelagoManager>().blocksList)
                    block.propToSpawn = block.propToSpawn.Append(new Block.Prop { propTypes = new[] { "Plant" }, itemPrefabs = new[] { carrot } }).Append(new Block.Prop { propTypes = new[] { "Ore" }, itemPrefabs = new[] { oreDeposit } }).ToArray();
            }
            var inventory = player.GetComponent<PlayerGardenInventory>();
            // Grows the counter array so every build index in Builds.Parts has a slot;
            // Array.Resize keeps existing counts, sets new slots to zero and never shrinks the
            // array.
            if (inventory.buildsNumberBuilt.Length < Builds.Parts.Count) Array.Resize(ref inventory.buildsNumberBuilt, Builds.Parts.Count);
        }
    }
}

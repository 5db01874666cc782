/*
 * Builds the items, prefabs and data for fishing, a mine, a cave and the letters, then hands them
 * to the scene's managers and the player. WorldContent overwrites entries in GameContent.Items and
 * fills the static fields below; SetupWorld runs WorldContent once, then assigns those fields to
 * the MineManager, CaveManager, InventoryManager, BottlesManager, SaveDataGarden and
 * PlayerFishingManager it finds. Every prefab is fully set up before Wiring.WireTree is called on
 * it. WorldContent must run before the assignments, because they read its fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
    /// <summary>Fishing, the mine and the cave, letters: their items (260-289, letters 149-156), prefabs and wiring.</summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Shared between WorldContent, which fills these, and SetupWorld, which reads them.
        /// SetupWorld also uses fishingInfo being null to tell that the content has not been built
        /// yet.
        /// </summary>
        static BiomeFishingInfo fishingInfo;
        static FishingRodBait fishingRodBait;
        static MineManager.Room[] mineRooms;
        static CaveManager.CaveBiome[] caveBiomes;
        static UI_MineFloor mineFloorButton;
        static UI_InvSlotBackpack backpackSlot;
        static Prop_BottleMemory bottle;
        static LetterInSea letterInSea;

        /// <summary>
        /// Takes the existing entry for the id from GameContent.Items and overwrites its display
        /// names, type and sell price. The same object is returned so callers can set more fields
        /// on it. Items that are never sold keep the default of 0 credits.
        /// </summary>
        static ItemInfo WorldItem(int id, string name, ItemInfo.ItemType type, int credits = 0)
        {
            ItemInfo item = GameContent.Items[id];
            item.name = item.itemName = name;
            item.itemType = type;
            item.creditsWhenSell = credits;
            return item;
        }

        /// <summary>
        /// Creates a child object with a MeshRenderer and a BoxCollider, plus any extra components,
        /// on the "Solid" layer. Its position and scale are local to the parent. Moving the
        /// collider centre up by 0.5 makes the box rise from its position instead of centring on
        /// it. For example, the mine floor at y 0 with scale y 1 fills y 0 to 1, and a wall at y 1
        /// with scale y 5 fills y 1 to 6, meeting the ceiling placed at y 6.
        /// </summary>
        static GameObject Solid(Transform parent, string name, Vector3 position, Vector3 scale, params System.Type[] components)
        {
            var go = new GameObject(name, new[] { typeof(MeshRenderer), typeof(BoxCollider) }.Concat(components).ToArray());
            go.layer = LayerMask.NameToLayer("Solid");
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.transform.localScale = scale;
            go.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            return go;
        }

        /// <summary>
        /// Makes an empty child object at a local position, adds a T to it and returns that
        /// component. It is used for anchor points and for the container objects that rooms keep
        /// their contents under.
        /// </summary>
        static T Part<T>(Transform parent, string name, Vector3 position = default) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go.AddComponent<T>();
        }

        /// <summary>A prop that breaks into the given item, as the mine and the cave spawn them.</summary>
        static TakeOutResource Rock(string name, ItemInfo drop)
        {
            // Sets the first item pool group to spawn exactly one drop, since the minimum and
            // maximum are both 1.
            TakeOutResource rock = GameContent.Resource(name, name, drop);
            rock.itemPoolGroups[0].quantityToSpawn = new Vector2(1, 1);
            return rock;
        }

        /// <summary>
        /// The exit factory receives the newly built ladder, so a listener can call the ladder's
        /// own method (the cave) or ignore it (the mine). The Interact layer, hint and listener are
        /// all set before WireTree runs.
        /// </summary>
        static MineLadderExit LadderExit(string name, System.Func<MineLadderExit, UnityEngine.Events.UnityAction> exit)
        {
            var ladder = Content.Prefab(name, typeof(BoxCollider), typeof(SpriteRenderer), typeof(Interactable), typeof(MineLadderExit)).GetComponent<MineLadderExit>();
            ladder.gameObject.layer = LayerMask.NameToLayer("Interact");
            ladder.GetComponent<Interactable>().interactHint = "Climb out";
            (ladder.boxCollider, ladder.ladderSprite) = (ladder.GetComponent<BoxCollider>(), ladder.GetComponent<SpriteRenderer>());
            ladder.GetComponent<Interactable>().onInteractEvent.AddListener(exit(ladder));
            Wiring.WireTree(ladder.gameObject);
            return ladder;
        }

        static void WorldContent()
        {
            // Item ids 260 to 265 are used here. Only fish (5), treasure (20) and ore (3) carry a
            // sell price.
            ItemInfo fish = WorldItem(260, "Fish", ItemInfo.ItemType.Material, 5), treasure = WorldItem(261, "Treasure", ItemInfo.ItemType.Material, 20);
            ItemInfo rod = WorldItem(262, "Fishing Rod", ItemInfo.ItemType.Tool);
            // The rod is equipped and used with the left mouse button. Selecting and deselecting
            // it on the hotbar sets up and resets the rod through the events below.
            rod.canEquip = rod.canLeftClick = true;
            (rod.efficiency, rod.weaponCreditsOnUse) = (1, 0);
            rod.fishingRod_sizeBar = 0.5f;
            rod.onHotbarSelectEvent.AddListener(rod.SetUpFishingRod);
            rod.onHotbarDeselectEvent.AddListener(rod.ResetFishingRod);
            rod.onLeftClickEvent.AddListener(rod.ShootFishingRod);
            WorldItem(263, "Bait", ItemInfo.ItemType.Bait);
            ItemInfo ore = WorldItem(264, "Ore", ItemInfo.ItemType.Material, 3);
            ItemInfo lamp = WorldItem(265, "Cave Lamp", ItemInfo.ItemType.Consumable);
            lamp.artifactTier = 1;
            lamp.canRightClick = true;
            lamp.onRightClickEvent.AddListener(lamp.ChangeCaveBiome);
            // Creates ids 149 to 156 (eight notes). Each is named from its id minus 148, so 149
            // becomes "Letter 1" and 156 becomes "Letter 8".
            ItemInfo[] letters = Enumerable.Range(149, 8).Select(id => WorldItem(id, "Letter " + (id - 148), ItemInfo.ItemType.Note)).ToArray();
            foreach (ItemInfo letter in letters) { letter.canRightClick = true; letter.onRightClickEvent.AddListener(letter.ReadNote); }

            // Fishing: one biome table, a still fish, two seconds on target land it, one a treasure.
            fishingInfo = ScriptableObject.CreateInstance<BiomeFishingInfo>();
            (fishingInfo.minMaxFishing_MaxFishCatch, fishingInfo.minMaxFishing_MaxTreasureCatch) = (new Vector2(2, 2), Vector2.one);
            // Day and night share one array, so the fish table does not change with the time of
            // day.
            fishingInfo.fishLootPool_Day = fishingInfo.fishLootPool_Night = new[] { new BiomeFishingInfo.ItemDrop { minMaxQuantity = Vector2.one, itemsInfo = new[] { fish } } };
            fishingInfo.fishLootPool_Tresure = new[] { new BiomeFishingInfo.ItemDrop { minMaxQuantity = Vector2.one, itemsInfo = new[] { treasure } } };
            fishingInfo.fishAnimationCurves = new[] { new AnimationCurve() };
            // Only the first island gets this table. The mine rooms below reuse the same instance.
            GameContent.Archipelago.islands[0].biomeInfo.biomeFishingInfo = fishingInfo;

            // The bait prefab's own fields are pointed at its body, sprite and animator
            // components. Its collider becomes a small trigger of radius 0.2, and the bait is
            // allowed to catch fish.
            fishingRodBait = Content.Prefab("FishingRodBait", typeof(SphereCollider), typeof(Rigidbody), typeof(SpringJoint), typeof(SpriteRenderer), typeof(Animator), typeof(FishingRodBait)).GetComponent<FishingRodBait>();
            (fishingRodBait.rb, fishingRodBait.sp, fishingRodBait.anim) = (fishingRodBait.GetComponent<Rigidbody>(), fishingRodBait.GetComponent<SpriteRenderer>(), fishingRodBait.GetComponent<Animator>());
            var baitCollider = fishingRodBait.GetComponent<SphereCollider>();
            (baitCollider.radius, baitCollider.isTrigger) = (0.2f, true);
            fishingRodBait.canCatchFish = true;
            Wiring.WireTree(fishingRodBait.gameObject);

            // Mine: a floor with walls and a ceiling over the exit point; rocks hide the ladder, ore lies about.
            var mineInfo = ScriptableObject.CreateInstance<MineRoomInfo>();
            // The minimum and maximum are both 4, so every room spawns exactly four rocks. Each
            // rock drops one ore.
            mineInfo.minMaxObjects = new Vector2(4, 4);
            mineInfo.propToSpawn = new[] { new MineRoomInfo.Prop { itemPrefab = Rock("MineRock", ore).gameObject } };
            // Ore lying on the mine floor as decoration. Exactly one piece is placed per room, and
            // it holds 2 ore.
            var oreInMine = Content.Prefab("OreInMine", typeof(PropConfig), typeof(SpriteRenderer), typeof(ItemPrefabInMine)).GetComponent<ItemPrefabInMine>();
            (oreInMine.itemInfo, oreInMine.quantity, oreInMine.sp) = (ore, 2, oreInMine.GetComponent<SpriteRenderer>());
            mineInfo.minMaxDecoration = Vector2.one;
            mineInfo.decorationToSpawn = new[] { new MineRoomInfo.Prop { itemPrefab = oreInMine.gameObject } };
            mineInfo.biomeFishingInfo = fishingInfo;
            var room = Content.Prefab("MineRoom", typeof(MineRoom)).GetComponent<MineRoom>();
            room.mineRoomInfo = mineInfo;
            // Only the floor goes under blocksParent and carries BlockMine. The ceiling and walls
            // hang straight off the room.
            room.blocksParent = Part<Transform>(room.transform, "Blocks");
            (room.objectsParent, room.enemiesParent, room.decorationParent) = (Part<Transform>(room.transform, "Objects"), Part<Transform>(room.transform, "Enemies"), Part<Transform>(room.transform, "Decoration"));
            Solid(room.blocksParent, "Floor", Vector3.zero, new Vector3(20, 1, 20), typeof(BlockMine));
            Solid(room.transform, "Ceiling", new Vector3(0, 6, 0), new Vector3(20, 1, 20));
            // The walls sit at ±10.5, just outside the 20-wide floor, which spans -10 to 10. They
            // are 22 long so they overlap at the corners. Walls on the x sides run along z and the
            // others run along x.
            foreach (Vector3 side in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
                Solid(room.transform, "Wall", side * 10.5f + Vector3.up, side.x != 0 ? new Vector3(1, 5, 22) : new Vector3(22, 5, 1));
            // The exit point is at y 2, one unit above the floor's top surface at y 1.
            Part<LadderExitPoint>(room.transform, "ExitPoint", new Vector3(0, 2, 0));
            // The mine's exit ignores the ladder it is given and leaves through the MineManager
            // singleton.
            room.mineLadderExit = LadderExit("MineLadderExit", _ => () => MineManager.instance.ExitTheMine());
            // The ladder leading down to the next floor, opened by interacting with it.
            var ladder = Content.Prefab("MineLadder", typeof(BoxCollider), typeof(Interactable), typeof(MineLadder)).GetComponent<MineLadder>();
            ladder.gameObject.layer = LayerMask.NameToLayer("Interact");
            ladder.GetComponent<Interactable>().interactHint = "Go down";
            ladder.GetComponent<Interactable>().onInteractEvent.AddListener(ladder.GoToNextFloor);
            room.mineLadder = ladder;
            room.signFloor = Content.Prefab("MineSignFloor", typeof(PropConfig), typeof(MineSignFloor)).GetComponent<MineSignFloor>();
            Wiring.WireTree(ladder.gameObject);
            Wiring.WireTree(room.signFloor.gameObject);
            Wiring.WireTree(room.gameObject);
            // All twelve floors share the one room prefab. Only floor 1 is named "Mine"; the rest
            // get an empty biome name.
            mineRooms = Enumerable.Range(1, 12).Select(floor => new MineManager.Room { biomeName = floor == 1 ? "Mine" : "", room = room }).ToArray();
            // UI_MineFloor is added after the prefab is made rather than listed among its types.
            // The backpack slot is set up the same way.
            mineFloorButton = Content.Prefab("MineFloorButton", typeof(RectTransform), typeof(Canvas)).AddComponent<UI_MineFloor>();
            Wiring.WireTree(mineFloorButton.gameObject);
            backpackSlot = Content.Prefab("InvSlotBackpack", typeof(RectTransform), typeof(Canvas)).AddComponent<UI_InvSlotBackpack>();
            backpackSlot.itemPrefabInMine = Content.Prefab("ItemPrefabInMine", typeof(SpriteRenderer), typeof(ItemPrefabInMine)).GetComponent<ItemPrefabInMine>();
            backpackSlot.itemPrefabInMine.sp = backpackSlot.itemPrefabInMine.GetComponent<SpriteRenderer>();
            Wiring.WireTree(backpackSlot.gameObject);

            // Cave: one design whose floor takes each biome's material; two biomes, the lamp moves to the second.
            var cave = Content.Prefab("Cave", typeof(CavePlayer)).GetComponent<CavePlayer>();
            cave.blocksParent = Part<Transform>(cave.transform, "Blocks");
            (cave.propsParent, cave.propsToDestroyParent, cave.creaturesParent, cave.buildsParent) = (Part<Transform>(cave.transform, "Props"), Part<Transform>(cave.transform, "PropsToDestroy"), Part<Transform>(cave.transform, "Creatures"), Part<Transform>(cave.transform, "Builds"));
            // Two materials with no shader, named by index. There is one per cave biome built
            // below, in the same order.
            var floorMats = new[] { new Material((Shader)null) { name = "Cave 0" }, new Material((Shader)null) { name = "Cave 1" } };
            Solid(cave.blocksParent, "Floor", Vector3.zero, new Vector3(30, 1, 30), typeof(BlockMine), typeof(CaveMatChangeBiome)).GetComponent<CaveMatChangeBiome>().biomeListMat = floorMats;
            Part<WallDecoPoint>(cave.transform, "WallPoint", new Vector3(0, 3, 0));
            // Here the listener calls ExitMine on the ladder itself. The ladder is then moved into
            // the cave at (5, 6, 5), above the 30-wide floor.
            cave.mineLadderExit = LadderExit("CaveLadderExit", exitLadder => exitLadder.ExitMine);
            cave.mineLadderExit.transform.SetParent(cave.transform, false);
            cave.mineLadderExit.transform.localPosition = new Vector3(5, 6, 5);
            // Two particle groups, one per biome, with no particle systems in them.
            cave.caveParticles = new[] { new CavePlayer.particlesGroup { particlesList = new ParticleSystem[0] }, new CavePlayer.particlesGroup { particlesList = new ParticleSystem[0] } };
            Wiring.WireTree(cave.gameObject);
            // Each biome gets its own room info, with a rock named after the biome (e.g. "Crystal
            // CaveRock") that drops ore, and a crystal wall decoration. Both biomes share the
            // single cave design.
            caveBiomes = new[] { "Cave", "Crystal Cave" }.Select(name =>
            {
                var info = ScriptableObject.CreateInstance<MineRoomInfo>();
                info.propToSpawn = new[] { new MineRoomInfo.Prop { itemPrefab = Rock(name + "Rock", ore).gameObject } };
                info.wallsDecorationToSpawn = new[] { new MineRoomInfo.Prop { itemPrefab = Content.Prefab(name + "Crystal", typeof(PropConfig)) } };
                return new CaveManager.CaveBiome { caveBiomeName = name, caveRoomInfo = info, caveDesigns = new[] { cave } };
            }).ToArray();
            // Interacting with the mine entrance opens the mine's floor menu through
            // MineManager.instance rather than sending the player down directly.
            GardenItem mineEntrance = Builds.Make("MineEntrance", Builds.Cost((2, 5)));
            mineEntrance.interactable.interactHint = "Enter the mine";
            mineEntrance.interactable.onInteractEvent.AddListener(() => MineManager.instance.ToggleMenu(true));
            // The cave entrance is built with a null cost argument. Its interaction enters the
            // cave through its own Build_CaveEntrance component.
            GardenItem caveEntrance = Builds.Make("CaveEntrance", null, typeof(Build_CaveEntrance));
            caveEntrance.interactable.interactHint = "Enter the cave";
            caveEntrance.interactable.onInteractEvent.AddListener(caveEntrance.GetComponent<Build_CaveEntrance>().EnterCave);
            Wiring.WireTree(caveEntrance.gameObject);

            // Letters: a bottle in the sea, a letterbox, the last letter.
            bottle = Content.Prefab("BottleMemory", typeof(SphereCollider), typeof(Interactable), typeof(Prop_BottleMemory)).GetComponent<Prop_BottleMemory>();
            bottle.gameObject.layer = LayerMask.NameToLayer("Interact");
            bottle.GetComponent<Interactable>().onInteractEvent.AddListener(bottle.ReadNote);
            Wiring.WireTree(bottle.gameObject);
            letterInSea = Content.Prefab("LetterInSea", typeof(SphereCollider), typeof(Interactable), typeof(LetterInSea)).GetComponent<LetterInSea>();
            letterInSea.gameObject.layer = LayerMask.NameToLayer("Interact");
            // letters[7] is id 156, "Letter 8". It is kept out of the bottle list in SetupWorld,
            // so the last letter only ever arrives as the letter in the sea.
            letterInSea.letterInfo = letters[7];
            letterInSea.GetComponent<Interactable>().onInteractEvent.AddListener(letterInSea.TakeLetter);
            Wiring.WireTree(letterInSea.gameObject);
            // Placing a letterbox adds it to the letterbox list and refreshes the key tips;
            // breaking it removes it again.
            GardenItem letterbox = Builds.Make("Letterbox", null, typeof(Build_Letterbox));
            var box = letterbox.GetComponent<Build_Letterbox>();
            (box.gardenItem, box.interactable, box.doSimpleTween) = (letterbox, letterbox.interactable, letterbox.doSimpleTween);
            letterbox.interactable.onInteractEvent.AddListener(box.ReadNote);
            letterbox.onPlacedEvent.AddListener(box.AddToLetterboxList);
            letterbox.onPlacedEvent.AddListener(box.UpdateKeyTips);
            letterbox.onBreakBuildEvent.AddListener(box.RemoveToLetterboxList);
            Wiring.WireTree(letterbox.gameObject);
            // flagTrans is not assigned in this method and is read only after WireTree has run on
            // the letterbox.
            box.flagTrans.localEulerAngles = new Vector3(90, 180, 0);
        }

        /// <summary>
        /// Runs WorldContent the first time only, then builds the water and hands the stored
        /// prefabs and data to the player and the managers in objects.
        /// </summary>
        static partial void SetupWorld(List<GameObject> objects, GameObject player)
        {
            if (fishingInfo == null) WorldContent();
            // A 2000 by 2000 trigger on the Water layer. Its collider centre is raised by 0.5 and
            // it is placed at y -1.5, so the water fills y -1.5 to -0.5.
            GameObject water = Wiring.SpawnOne("Water", typeof(BoxCollider), typeof(WaterManager));
            water.layer = LayerMask.NameToLayer("Water");
            water.transform.position = new Vector3(0, -1.5f, 0);
            water.transform.localScale = new Vector3(2000, 1, 2000);
            var waterCollider = water.GetComponent<BoxCollider>();
            (waterCollider.isTrigger, waterCollider.center) = (true, new Vector3(0, 0.5f, 0));
            // The shallow sea's floor, under the bottles and barrels that float at y -0.75 beside the island; not Solid, so they still find water there.
            Part<BoxCollider>(water.transform, "SeaFloor", new Vector3(0, 0.5f, 0)).center = new Vector3(0, -0.5f, 0);
            // The rod tip is a child of the player's CameraPivot, half a unit up and one unit
            // forward. It gives the fishing manager its original transform.
            var fishing = player.GetComponent<PlayerFishingManager>();
            fishing.fishingRodBaitPrefab = fishingRodBait;
            fishing.originalTrans = Part<Transform>(player.transform.Find("CameraPivot"), "RodTip", new Vector3(0, 0.5f, 1));

            var mine = objects.Get<MineManager>();
            // The mine sits 200 units below the world, out of sight of the island.
            mine.transform.position = new Vector3(0, -200, 0);
            (mine.listOfRooms, mine.checkpointsArray, mine.minefloorButtonPrefab) = (mineRooms, new int[3], mineFloorButton);
            mine.menuGO = PlayerPanel(mine, "MineMenu", false);
            // Floor buttons are placed under the vertical layout group inside the mine menu.
            mine.floorButtonsParent = Under<UnityEngine.UI.VerticalLayoutGroup>(mine.menuGO).transform;
            UiButton(mine.menuGO, "MineCancel", mine.CancelTravel);
            objects.Get<InventoryManager>().invSlotBackpack = backpackSlot;
            // The tool index starts at -1.
            objects.Get<InventoryManager>().toolIndex = -1;
            objects.Get<CaveManager>().caveBiomesList = caveBiomes;

            var bottles = objects.Get<BottlesManager>();
            (bottles.bottleMemory, bottles.letterList) = (bottle, Enumerable.Range(149, 7).Select(id => GameContent.Items[id]).ToArray());
            bottles.notesGroups = new[] { new BottlesManager.NotesGroup { notesList = bottles.letterList.Take(4).ToArray() }, new BottlesManager.NotesGroup { daysToAppear = 5, notesList = bottles.letterList.Skip(4).ToArray() } };
            objects.Get<SaveDataGarden>().letterInSea = letterInSea;
            // The letter's spawn point is local to the SaveDataGarden object, 15 units along
            // negative x, at the same y -0.75 float height as the bottles.
            objects.Get<SaveDataGarden>().letterInSeaSpawnpoint = Part<Transform>(objects.Get<SaveDataGarden>().transform, "LetterInSeaSpawnpoint", new Vector3(-15, -0.75f, 0));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace Start
{
    /// <summary>The house-and-dungeon scene [2]: its root objects and content.</summary>
    public static class HouseScene
    {
        /// <summary>Map pixels: '#' floor, 'D' door, 'S' sculpture, 'G' disk and monster, 'E' exit, 'B' battery, 'C' chest, 'F' search spot, 'P' pills, 'O' soft cotton; anything else is no floor.</summary>
        const string Codes = "#DSGEBCFPO";
        static Color Code(char c) => new Color(Codes.IndexOf(c) / 10f, 1, 1);

        public static void Build()
        {
            Camera common = Object.FindObjectsOfType<Camera>(true).First();
            common.tag = "Untagged";
            common.enabled = false;

            var roots = Wiring.Spawn(typeof(UI_GameState), typeof(UI_StartingItemManager), typeof(GameManager), typeof(HouseManager), typeof(FadeManager), typeof(LoadingScreenBG),
                typeof(DungeonGenerator), typeof(DungeonMonsterManager), typeof(CharacterInput), typeof(MSMoveObjects), typeof(AmbientSoundsManager), typeof(AudioManager2),
                typeof(ItemList), typeof(MyPooler.ObjectPooler), typeof(ShowMonsterDialogue), typeof(CameraShake), typeof(FlashScreen), typeof(DungeonEvolver), typeof(JumpScareManager),
                typeof(PlayerStates), typeof(Typer), typeof(Flashlight), typeof(MainMenu), typeof(PlayerMovement));

            // The shared Interactable reads the island's player and crosshair managers: here they only wake.
            foreach (var t in new[] { typeof(PlayerGarden), typeof(InteractManager), typeof(InventoryManager) }) ((Behaviour)Wiring.Spawn(t)[0].GetComponent(t)).enabled = false;
            GameObject player = roots.Get<PlayerMovement>().gameObject;
            player.name = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            var controller = player.GetComponent<PlayerMovement>().cc = player.GetComponent<CharacterController>();
            controller.radius = 0.3f;
            controller.height = 1.6f;
            player.transform.position = new Vector3(0, 0.8f, -30);
            foreach (var t in new[] { typeof(PlayerHealth), typeof(PlayerMental), typeof(PlayerHand), typeof(PlayerInventory) }) player.AddComponent(t);
            var cam = new GameObject("Main Camera", typeof(Camera), typeof(PlayerInteract), typeof(MainMenuCamRotation)) { tag = "MainCamera" };
            cam.transform.SetParent(player.transform, false);
            cam.transform.localPosition = new Vector3(0, 0.7f, 0);
            var interact = cam.GetComponent<PlayerInteract>();
            interact.distanceToSee = 3;
            interact.interactableLayer = LayerMask.GetMask("Interact");
            new GameObject("SeeEnemyView", typeof(BoxCollider), typeof(PlayerSeeEnemyView)).transform.SetParent(cam.transform, false);
            new GameObject("SeeEnemies", typeof(BoxCollider), typeof(PlayerSeeEnemies)).transform.SetParent(roots.Get<Flashlight>().transform, false);

            var mental = player.GetComponent<PlayerMental>();
            mental.soundSprites = Enumerable.Range(0, 4).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
            mental.mixer_Normal = new AudioMixerGroup();
            mental.mixer_Blind = new AudioMixerGroup();
            player.GetComponent<PlayerHealth>().heartPrefab = Prefab<UI_Heart>("Heart");

            roots.Get<DungeonEvolver>().perksActive = new int[10];
            roots.Get<DungeonMonsterManager>().curveMaxEnemies = AnimationCurve.Linear(0, 1, 1000, 3);
            var states = roots.Get<PlayerStates>();
            states.playerStatesOnList = new int[4];
            states.playerStateInfos = Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<PlayerStateInfo>()).ToArray();
            states.playerStatePrefab = Prefab<PlayerState>("PlayerState");
            roots.Get<Typer>().enemyHeartPrefab = player.GetComponent<PlayerHealth>().heartPrefab;
            roots.Get<AmbientSoundsManager>().ambienceSounds = new[] { new GameObject("Ambience", typeof(AudioSource), typeof(AmbienceSound)).GetComponent<AmbienceSound>() };
            roots.Get<AmbientSoundsManager>().ambienceSounds[0].transform.SetParent(roots.Get<AmbientSoundsManager>().transform, false);
            roots.Get<HouseManager>().pricePanelPrefab = Prefab<PricePanel>("PricePanel");

            var items = roots.Get<UI_StartingItemManager>();
            items.initialItemButton = Prefab<UI_InitialItemButton>("InitialItemButton");
            items.startingItmeArray.Add(Item(1, "Lantern"));
            items.startingItmeArray.Add(Item(2, "Pills"));

            Dungeon(roots.Get<DungeonGenerator>(), roots.Get<MyPooler.ObjectPooler>());
            foreach (GameObject go in prefabs) Wiring.WireTree(go);
            prefabs.Clear();
        }

        static ItemInfo Item(int id, string name)
        {
            var info = ScriptableObject.CreateInstance<ItemInfo>();
            info.itemID = id;
            info.name = info.itemName = name;
            return info;
        }

        static readonly List<GameObject> prefabs = new List<GameObject>();

        /// <summary>A prefab wired at the end of Build, once its own references are set.</summary>
        static T Prefab<T>(string name, params System.Type[] more) where T : Component
        {
            GameObject go = Content.Prefab(name, more.Append(typeof(T)).ToArray());
            prefabs.Add(go);
            return go.GetComponent<T>();
        }

        /// <summary>A level or room map: one row of characters a line, bottom line first.</summary>
        public static Texture2D Map(params string[] rows)
        {
            var map = new Texture2D(rows[0].Length, rows.Length);
            for (int y = 0; y < rows.Length; y++)
                for (int x = 0; x < rows[y].Length; x++)
                    map.SetPixel(x, y, Codes.Contains(rows[y][x]) ? Code(rows[y][x]) : Color.black);
            return map;
        }

        static T Pickup<T>(string name, params System.Type[] more) where T : Component
        {
            T pickup = Prefab<T>(name, more.Concat(new[] { typeof(BoxCollider), typeof(Interactable) }).ToArray());
            pickup.gameObject.layer = LayerMask.NameToLayer("Interact");
            if (pickup.GetComponent<Interactable_Item>() is Interactable_Item item)
            {
                item.coll = item.GetComponent<BoxCollider>();
                item.rb = item.GetComponent<Rigidbody>();
                item.interactable = item.GetComponent<Interactable>();
            }
            return pickup;
        }

        static RoomInfo.Prop Prop(GameObject prefab) => new RoomInfo.Prop { prefab = prefab, randomRotation = 0 };

        static void Dungeon(DungeonGenerator generator, MyPooler.ObjectPooler pooler)
        {
            int solid = LayerMask.NameToLayer("Solid");
            GameObject ground = Content.Prefab("Ground", typeof(BoxCollider));
            ground.layer = solid;
            ground.GetComponent<BoxCollider>().center = new Vector3(0, -0.25f, 0);
            ground.GetComponent<BoxCollider>().size = new Vector3(1, 0.5f, 1);
            GameObject ceiling = Content.Prefab("Ceiling"), wall = Content.Prefab("Wall", typeof(BoxCollider));
            wall.layer = solid;

            var door = Pickup<DungeonDoor>("Door");
            door.GetComponent<Interactable>().onInteractEvent.AddListener(door.TryOpenDoor);
            door.keyQuantitiesPool = new[] { new DungeonDoor.KeyQuantity { keysQuantity = 1 } };
            door.boxColl = door.GetComponent<BoxCollider>();

            var exit = Prefab<Interactable_Exit>("Exit", typeof(BoxCollider), typeof(Interactable));
            exit.gameObject.layer = LayerMask.NameToLayer("Interact");
            exit.GetComponent<BoxCollider>().isTrigger = true;
            exit.keysItemInfoArray = new[] { Item(3, "Brass Key") };
            exit.keysIcons = new[] { new GameObject("KeyIcon") };
            exit.keysIcons[0].transform.SetParent(exit.transform, false);
            exit.GetComponent<Interactable>().onInteractEvent.AddListener(exit.TryExit);

            var key = Pickup<Interactable_Item>("Key", typeof(ItemPrefab), typeof(Rigidbody));
            key.gameObject.layer = 0;
            key.itemInfo = exit.keysItemInfoArray[0];
            key.tag = "Drag";
            pooler.pools.Add(new MyPooler.ObjectPooler.Pool { tag = "ItemPrefab", prefab = key.gameObject, size = 2 });

            var battery = Pickup<Interactable_PickupBattery>("Battery", typeof(Rigidbody));
            battery.GetComponent<Interactable>().onInteractEvent.AddListener(battery.TryPickup);
            var pills = Pickup<Interactable_PickupPills>("Pills", typeof(Rigidbody));
            pills.GetComponent<Interactable>().onInteractEvent.AddListener(pills.TryPickup);

            var chest = Pickup<Interactable_Chest>("Chest");
            chest.interactable = chest.GetComponent<Interactable>();
            chest.interactable.onInteractEvent.AddListener(chest.TryOpenChest);
            chest.onCompleteEvent.AddListener(chest.UnlockChest);
            chest.wordBank = ScriptableObject.CreateInstance<WordBank>();
            chest.wordBank.originalWords = new System.Collections.Generic.List<string> { "Rot", "limb" };
            chest.minMaxCoins_Small = new Vector2(1, 3);

            var search = Pickup<Interactable_Search>("SearchSpot");
            search.maxTimeOfSearch = 2;
            search.itemInfoToSpawn = new[] { new Interactable_Search.Item { itemPrefab = battery.gameObject } };
            search.GetComponent<Interactable>().onInteractEvent.AddListener(() => search.TryBreak(true));
            search.GetComponent<Interactable>().onInteractUpEvent.AddListener(() => search.TryBreak(false));

            var cotton = Pickup<Interactable_Item>("SoftCotton", typeof(Rigidbody));
            cotton.gameObject.layer = 0;
            cotton.tag = "Drag";
            cotton.itemInfo = Item(7, "Soft Cotton");
            var use = new GameObject("Use", typeof(Consumable)).GetComponent<Consumable>();
            use.transform.SetParent(cotton.transform, false);
            use.consumableInfo = ScriptableObject.CreateInstance<ConsumableInfo>();
            use.consumableInfo.onUseEvent.AddListener(use.consumableInfo.ConsumableUse_SoftCotton);

            RoomInfo.Prop Spot<T>(string name) where T : Component => Prop(Prefab<T>(name).gameObject);
            var room = ScriptableObject.CreateInstance<RoomInfo>();
            room.mapHeight = 3;
            room.doorPrefab = door.gameObject;
            room.possibleMaps = new[] { Map("S#D#G", "#####", "DBCFD", "#####", "SPEOG") };
            room.terrainArray = Codes.Select(c => new RoomInfo.MapPixel { pixel = Code(c), prefabGround = ground, prefabCeiling = ceiling, prefabWall_Bottom = wall, prefabWall_Mid = wall, prefabWall_Top = wall }).ToArray();
            room.pixelsProps = new[] { ('D', Spot<DoorSpawnpoint>("DoorSpawnpoint")), ('S', Spot<SculptureSpawnpoint>("SculptureSpawnpoint")), ('G', Spot<DiskSpawnpoint>("DiskSpawnpoint")),
                ('G', Spot<MonsterSpawnpoint>("MonsterSpawnpoint")), ('E', Prop(exit.gameObject)), ('B', Prop(battery.gameObject)), ('C', Prop(chest.gameObject)), ('F', Prop(search.gameObject)),
                ('P', Prop(pills.gameObject)), ('O', Prop(cotton.gameObject)) }
                .Select(p => new RoomInfo.MapPixelProp { pixel = Code(p.Item1), probToSpawnInTile = 1, propsArray = new[] { p.Item2 } }).ToArray();

            var roomGenerator = Content.Prefab("Room", typeof(RoomGenerator));
            new GameObject("MeshCombiner", typeof(MeshCombiner)).transform.SetParent(roomGenerator.transform, false);
            prefabs.Add(roomGenerator);
            generator.roomGeneratorPrefab = roomGenerator.GetComponent<RoomGenerator>();
            generator.GENERATE_DUNGEON = false;
            generator.terrainFloorArray = new[] { new DungeonGenerator.MapPixel { pixel = Code('#') } };
            generator.dungeonLevels = new[] { "The Cellar", "The Halls", "The Depths", "The Pit", "The Bottom", "The End" }.Select(n => new DungeonGenerator.Level
            {
                levelName = n,
                possibleFloorMaps = new[] { Map("#.", "##") },
                roomTypes = new[] { new DungeonGenerator.TypesOfRooms { rooms = new[] { new DungeonGenerator.Room { roomInfo = room } } } },
            }).ToArray();
            generator.randomDoorsTextArray = new[] { "Almost there" };
            generator.sculpturePrefab = Content.Prefab("Sculpture");
            generator.printerPrefab = Content.Prefab("Printer");
            generator.generatorPrefab = Content.Prefab("Generator");
        }
    }
}

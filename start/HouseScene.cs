/*
 * Builds the house-and-dungeon scene in code and wires its objects together. Build disables the
 * scene's existing main camera, spawns the manager roots, and assembles the player rig with its
 * camera, look triggers and flashlight. It then fills the managers' fields and hooks the UI
 * buttons to their handlers. Monsters are created once and cached in a static array, and they must
 * exist before Dungeon runs, because the PC's job reads the green monster from that array. Dungeon
 * creates the tiles, pickups and props, and maps each character of a text map to a colour through
 * Code. Every prefab made through Prefab waits in a shared list and is wired only at the end of
 * Build, after all its fields are set.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

namespace Start
{
    /// <summary>The house-and-dungeon scene [2]: its root objects and content.</summary>
    public static class HouseScene
    {
        /// <summary>Map pixels: '#' floor, 'D' door, 'S' sculpture, 'G' disk and monster, 'E' exit, 'B' battery, 'C' chest, 'F' search spot, 'P' pills, 'O' soft cotton,
        /// 'K' computer, 'R' disk pipe, 'H' phone, 'T' trash, 'X' spikes; anything else is no floor.</summary>
        const string Codes = "#DSGEBCFPOKRHTX";
        /// <summary>
        /// The red channel carries the character's index in Codes divided by 20, and green and blue
        /// stay at 1. For 'E', at index 4, that gives (0.2, 1, 1). Codes has 15 characters, so red
        /// runs from 0 to 0.7 and every code gets its own colour. None of them equals the black
        /// that Map writes for cells that are not floor.
        /// </summary>
        static Color Code(char c) => new Color(Codes.IndexOf(c) / 20f, 1, 1);
        /// <summary>The house scripts take layer 9 for the player; the house's props are on a layer of their own.</summary>
        const int PlayerLayer = 1 << 9;
        /// <summary>
        /// Filled on the first Build and kept across later calls, so every later build reuses the
        /// same monster objects. The order is bat, rat, skull, watcher, clown, yellow, green, and
        /// Build and HouseJobs pick monsters by index into it.
        /// </summary>
        static GameObject[] monsters;

        /// <summary>
        /// The steps run in a fixed order. The roots come first, then the player rig, then the
        /// manager fields and the monsters, then Dungeon, and wiring of the queued prefabs comes
        /// last. Dungeon and the final wiring pass both rely on everything before them being set.
        /// </summary>
        public static void Build()
        {
            // First throws if no camera tagged MainCamera exists. Inactive cameras are included,
            // because FindObjectsOfType is called with true.
            Camera common = Object.FindObjectsOfType<Camera>(true).First(c => c.CompareTag("MainCamera"));
            // Untagging and disabling the old camera leaves the Main Camera created below as the
            // only object with that tag, so lookups by the MainCamera tag find the player's view.
            common.tag = "Untagged";
            common.enabled = false;

            // Spawns one root per listed type. roots.Get<T> reads these components back throughout
            // the rest of Build.
            var roots = Wiring.Spawn(typeof(UI_GameState), typeof(UI_StartingItemManager), typeof(GameManager), typeof(HouseManager), typeof(FadeManager), typeof(LoadingScreenBG),
                typeof(DungeonGenerator), typeof(DungeonMonsterManager), typeof(CharacterInput), typeof(MSMoveObjects), typeof(AmbientSoundsManager), typeof(AudioManager2),
                typeof(ItemList), typeof(MyPooler.ObjectPooler), typeof(ShowMonsterDialogue), typeof(CameraShake), typeof(FlashScreen), typeof(DungeonEvolver), typeof(JumpScareManager),
                typeof(PlayerStates), typeof(Typer), typeof(DialogueManager), typeof(MainMenu), typeof(PlayerMovement));

            // The shared Interactable reads the island's player and crosshair managers: here they only wake.
            foreach (var t in new[] { typeof(PlayerGarden), typeof(InteractManager), typeof(InventoryManager) }) ((Behaviour)Wiring.Spawn(t)[0].GetComponent(t)).enabled = false;
            GameObject player = roots.Get<PlayerMovement>().gameObject;
            player.name = "Player";
            // Layer 9 is the bit that PlayerLayer masks, so the monsters' player checks hit this
            // object.
            player.layer = 9;
            // The PC and printer look for the player on the layer named Player.
            var detect = new GameObject("Detect", typeof(SphereCollider)) { layer = LayerMask.NameToLayer("Player") };
            (detect.GetComponent<SphereCollider>().isTrigger, detect.GetComponent<SphereCollider>().radius) = (true, 0.1f);
            detect.transform.SetParent(player.transform, false);
            // The controller is stored in the movement script and kept as a local. With its
            // default zero centre, a height of 1.6 at a world height of 0.8 puts the capsule's
            // bottom at y 0. That is the top face of the ground collider built in Dungeon.
            var controller = player.GetComponent<PlayerMovement>().cc = player.GetComponent<CharacterController>();
            controller.radius = 0.3f;
            controller.height = 1.6f;
            // The player starts 30 units back along z. The lantern placed below sits 1.5 units in
            // front of it.
            player.transform.position = new Vector3(0, 0.8f, -30);
            // These four components go on the same object as the movement script. Later lines
            // fetch PlayerMental and PlayerHealth from it.
            foreach (var t in new[] { typeof(PlayerHealth), typeof(PlayerMental), typeof(PlayerHand), typeof(PlayerInventory) }) player.AddComponent(t);
            var cam = new GameObject("Main Camera", typeof(Camera), typeof(PlayerInteract), typeof(MainMenuCamRotation)) { tag = "MainCamera" };
            cam.transform.SetParent(player.transform, false);
            // The eye ends up at 0.8 + 0.7 = 1.5 in world height.
            cam.transform.localPosition = new Vector3(0, 0.7f, 0);
            var interact = cam.GetComponent<PlayerInteract>();
            interact.distanceToSee = 3;
            // PlayerInteract only reaches objects on HouseInteract within 3 units. Pickup puts
            // every interactable prop on that layer.
            interact.interactableLayer = LayerMask.GetMask("HouseInteract");
            var seeView = new GameObject("SeeEnemyView", typeof(BoxCollider), typeof(PlayerSeeEnemyView));
            seeView.transform.SetParent(cam.transform, false);
            (seeView.GetComponent<BoxCollider>().isTrigger, seeView.GetComponent<BoxCollider>().center, seeView.GetComponent<BoxCollider>().size) = (true, new Vector3(0, 0, 7), new Vector3(6, 4, 15));
            seeView.GetComponent<PlayerSeeEnemyView>().hitLayers = LayerMask.GetMask("Monster", "Solid");
            var flashlight = new GameObject("Flashlight", typeof(Flashlight));
            flashlight.transform.SetParent(cam.transform, false);
            var seeEnemies = new GameObject("SeeEnemies", typeof(BoxCollider), typeof(PlayerSeeEnemies));
            // Parenting this to the flashlight makes the box turn with the flashlight instead of
            // the head.
            seeEnemies.transform.SetParent(flashlight.transform, false);
            seeEnemies.GetComponent<BoxCollider>().isTrigger = true;
            // A centre of 7.5 with size 15 spans z from 0 to 15. That is half a unit further out
            // than SeeEnemyView.
            seeEnemies.GetComponent<BoxCollider>().center = new Vector3(0, 0, 7.5f);
            seeEnemies.GetComponent<BoxCollider>().size = new Vector3(6, 4, 15);
            seeEnemies.GetComponent<PlayerSeeEnemies>().hitLayers = LayerMask.GetMask("Monster", "Solid");

            var mental = player.GetComponent<PlayerMental>();
            // Makes four 1×1 sprites cut from blank textures, one per index from 0 to 3.
            mental.soundSprites = Enumerable.Range(0, 4).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
            mental.mixer_Normal = new AudioMixerGroup();
            mental.mixer_Blind = new AudioMixerGroup();
            // Creates three children, all named MadSoundSpawnpoint, at height 1: three units
            // right, three left and three behind the player. They are children, so they move with
            // the player.
            mental.madSoundSpawnpoints = new[] { new Vector3(3, 1, 0), new Vector3(-3, 1, 0), new Vector3(0, 1, -3) }.Select(p => { var point = Child<Transform>(player.transform, "MadSoundSpawnpoint"); point.localPosition = p; return point; }).ToArray();
            // The mad sound prefab gets a Sounds child holding one AudioClip, and that child's
            // PlaySoundFromArray becomes the prefab field.
            mental.madSoundPrefab = Sounds(Content.Prefab("MadSound").transform);
            player.GetComponent<PlayerHealth>().heartPrefab = Prefab<UI_Heart>("Heart");

            // Nineteen perk slots, all starting at 0.
            roots.Get<DungeonEvolver>().perksActive = new int[19];
            // A straight line from (0, 1) to (1000, 3); evaluating it at 500 gives 2.
            roots.Get<DungeonMonsterManager>().curveMaxEnemies = AnimationCurve.Linear(0, 1, 1000, 3);
            // The ?? builds the monsters only when the cache is empty. Building them also queues
            // nothing, because Monster removes each one from the prefab list.
            monsters = monsters ?? Monsters();
            (roots.Get<DungeonMonsterManager>().npc_Clown, roots.Get<DungeonMonsterManager>().enemyPrefabs) = (monsters[4], monsters.Take(5).ToArray());
            var states = roots.Get<PlayerStates>();
            states.playerStatesOnList = new int[4];
            // Each of the four states gets its own new PlayerStateInfo, matching the four entries
            // of playerStatesOnList.
            states.playerStateInfos = Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<PlayerStateInfo>()).ToArray();
            states.playerStatePrefab = Prefab<PlayerState>("PlayerState");
            // Enemy hearts reuse the player's heart prefab, so both are wired once at the end of
            // Build.
            roots.Get<Typer>().enemyHeartPrefab = player.GetComponent<PlayerHealth>().heartPrefab;
            var ambience = roots.Get<AmbientSoundsManager>();
            ambience.ambienceSounds = new[] { "Dungeon", "HerNear", "YellowNear" }.Select(n => new GameObject(n, typeof(AudioSource), typeof(AmbienceSound)).GetComponent<AmbienceSound>()).ToArray();
            // Parenting with worldPositionStays false keeps each ambience source at the manager's
            // position.
            foreach (AmbienceSound sound in ambience.ambienceSounds) sound.transform.SetParent(ambience.transform, false);
            var price = roots.Get<HouseManager>().pricePanelPrefab = Prefab<PricePanel>("PricePanel");
            // The select button is a UI child of the price panel prefab. Its onClick toggles that
            // same panel's selection.
            price.selectedButtonGO = Child<UnityEngine.UI.Button>(price, "SelectButton", typeof(RectTransform)).gameObject;
            price.selectedButtonGO.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(price.ToggleSelected);

            var dialogue = roots.Get<DialogueManager>();
            // The group sits under the dialogue manager's transform. The text and both option
            // buttons nest inside the group.
            dialogue.dialogueGroup = Ui<RectTransform>("DialogueGroup", dialogue.transform).gameObject;
            dialogue.dialogueText = Ui<TextMeshProUGUI>("DialogueText", dialogue.dialogueGroup.transform);
            var option1 = Ui<UnityEngine.UI.Button>("Option1", dialogue.dialogueGroup.transform);
            option1.onClick.AddListener(dialogue.SelectOption1);
            dialogue.option1Text = Ui<TextMeshProUGUI>("Text", option1.transform);
            var option2 = Ui<UnityEngine.UI.Button>("Option2", dialogue.dialogueGroup.transform);
            option2.onClick.AddListener(dialogue.SelectOption2);
            dialogue.option2Text = Ui<TextMeshProUGUI>("Text", option2.transform);
            // option1Text's parent is the Option1 button, so each Keys element sits beside its
            // option's text inside the button.
            dialogue.keys1Text = Ui<TextMeshProUGUI>("Text", Ui<RectTransform>("Keys", dialogue.option1Text.transform.parent));
            dialogue.keys2Text = Ui<TextMeshProUGUI>("Text", Ui<RectTransform>("Keys", dialogue.option2Text.transform.parent));

            // The menus' buttons: start a run, go down with the item in hand, sleep after the budget.
            var state = roots.Get<UI_GameState>();
            // Each button is a new UI child of the manager whose method it calls.
            Ui<UnityEngine.UI.Button>("Play", state.transform).onClick.AddListener(state.StartRun_Button);
            Ui<UnityEngine.UI.Button>("StartDungeon", state.transform).onClick.AddListener(state.StartDungeon_Button);
            Ui<UnityEngine.UI.Button>("Sleep", roots.Get<HouseManager>().transform).onClick.AddListener(roots.Get<HouseManager>().GoToSleep);

            var items = roots.Get<UI_StartingItemManager>();
            // The button prefab needs RectTransform and Button as well as UI_InitialItemButton.
            // Its own click sets the current item.
            items.initialItemButton = Prefab<UI_InitialItemButton>("InitialItemButton", typeof(RectTransform), typeof(UnityEngine.UI.Button));
            items.initialItemButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(items.initialItemButton.SetCurrentItem);
            // Index 0 is the Lantern (id 1) and index 1 is Pills (id 2). The lantern object below
            // reads index 0.
            items.startingItmeArray.Add(Item(1, "Lantern"));
            items.startingItmeArray.Add(Item(2, "Pills"));
            // The lantern is a spawned scene object rather than a queued prefab, so the
            // end-of-Build wiring loop does not touch it.
            GameObject lantern = Wiring.Spawn(typeof(Interactable_Item))[0];
            (lantern.name, lantern.tag, lantern.transform.position) = ("Lantern", "Drag", new Vector3(0, 1.5f, -28.5f));
            // The things the player carries are small enough not to block the player who holds them.
            (lantern.GetComponent<Interactable_Item>().coll = lantern.AddComponent<BoxCollider>()).size = Vector3.one * 0.3f;
            // The lantern object and the first starting item share one ItemInfo asset.
            lantern.GetComponent<Interactable_Item>().itemInfo = items.startingItmeArray[0];
            // It rests in the house until picked up; dropped, it falls as the other pickups do (MSMoveObjects.DropObject turns gravity on).
            (lantern.GetComponent<Interactable_Item>().rb = lantern.AddComponent<Rigidbody>()).useGravity = false;

            // Must run after monsters is filled at the ?? line, because HouseJobs reads
            // monsters[6] for the PC.
            Dungeon(roots.Get<DungeonGenerator>(), roots.Get<MyPooler.ObjectPooler>());
            // Wires every queued prefab only now, after all of its fields have been assigned.
            foreach (GameObject go in prefabs) Wiring.WireTree(go);
            // The list is static, so clearing it keeps a later Build from wiring this build's
            // prefabs again.
            prefabs.Clear();
        }

        /// <summary>
        /// Makes a named child with a RectTransform. It returns that RectTransform when T is
        /// RectTransform, and adds a T component otherwise.
        /// </summary>
        static T Ui<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static ItemInfo Item(int id, string name)
        {
            // The id values used in this file are 1 Lantern, 2 Pills, 3 Brass Key and 7 Soft
            // Cotton.
            var info = ScriptableObject.CreateInstance<ItemInfo>();
            info.itemID = id;
            // The asset's object name and its item name are set to the same string.
            info.name = info.itemName = name;
            return info;
        }

        /// <summary>
        /// A shared static queue that Prefab fills and the end of Build wires and then clears.
        /// Monster takes its own entries back out.
        /// </summary>
        static readonly List<GameObject> prefabs = new List<GameObject>();

        /// <summary>A prefab wired at the end of Build, once its own references are set.</summary>
        static T Prefab<T>(string name, params System.Type[] more) where T : Component
        {
            // T goes after the extra types. For Pickup, that means BoxCollider and Interactable
            // are listed before T.
            GameObject go = Content.Prefab(name, more.Append(typeof(T)).ToArray());
            prefabs.Add(go);
            return go.GetComponent<T>();
        }

        /// <summary>A level or room map: one row of characters a line, bottom line first.</summary>
        public static Texture2D Map(params string[] rows)
        {
            // Width comes from the first row and height from the number of rows. Map("#.", "##")
            // gives a 2×2 texture whose bottom row is "#.", so floor lies at (0,0), (0,1) and
            // (1,1).
            var map = new Texture2D(rows[0].Length, rows.Length);
            for (int y = 0; y < rows.Length; y++)
                for (int x = 0; x < rows[y].Length; x++)
                    map.SetPixel(x, y, Codes.Contains(rows[y][x]) ? Code(rows[y][x]) : Color.black);
            return map;
        }

        static T Pickup<T>(string name, params System.Type[] more) where T : Component
        {
            // Every pickup gets a BoxCollider and an Interactable in addition to T and the extra
            // types.
            T pickup = Prefab<T>(name, more.Concat(new[] { typeof(BoxCollider), typeof(Interactable) }).ToArray());
            // HouseInteract is the layer PlayerInteract's mask looks at. Callers that move a
            // pickup to layer 0 take it out of reach of that check.
            pickup.gameObject.layer = LayerMask.NameToLayer("HouseInteract");
            // Only Interactable_Item pickups get these fields filled. rb stays null unless the
            // caller passed Rigidbody among the extra types.
            if (pickup.GetComponent<Interactable_Item>() is Interactable_Item item)
            {
                item.coll = item.GetComponent<BoxCollider>();
                item.rb = item.GetComponent<Rigidbody>();
                item.interactable = item.GetComponent<Interactable>();
            }
            return pickup;
        }

        /// <summary>A monster: it hears on the Enemy layer and is seen on the Monster layer.</summary>
        static T Monster<T>(string name) where T : Component
        {
            // Every monster carries a body collider, a gravity-free Rigidbody, a Seeker for
            // pathfinding, and components for hearing sounds and for modifiers.
            T monster = Prefab<T>(name, typeof(SphereCollider), typeof(Rigidbody), typeof(Seeker), typeof(Enemy_HearSound), typeof(Enemy_Modifiers));
            monster.gameObject.layer = LayerMask.NameToLayer("Enemy");
            monster.GetComponent<SphereCollider>().radius = 0.3f;
            monster.GetComponent<Rigidbody>().useGravity = false;
            // The Look child sits on the Monster layer, which SeeEnemyView and SeeEnemies include
            // in their hit layers. The body stays on Enemy.
            var look = new GameObject("Look", typeof(SphereCollider), typeof(PlayerLookEnemy)) { layer = LayerMask.NameToLayer("Monster") };
            look.GetComponent<SphereCollider>().radius = 0.3f;
            look.GetComponent<SphereCollider>().isTrigger = true;
            look.transform.SetParent(monster.transform, false);
            // Wires the monster at once and drops it from the queue, so the end-of-Build pass
            // skips it. Fields assigned after Monster returns land on the already-wired object.
            Wiring.WireTree(monster.gameObject);
            prefabs.Remove(monster.gameObject);
            return monster;
        }

        static PlaySoundFromArray Sounds(Component owner)
        {
            // Each Sounds child has its own AudioSource and exactly one new AudioClip, and sfx
            // points at that source.
            var sounds = new GameObject("Sounds", typeof(AudioSource), typeof(PlaySoundFromArray)).GetComponent<PlaySoundFromArray>();
            sounds.transform.SetParent(owner.transform, false);
            sounds.audioClips = new[] { new AudioClip() };
            sounds.sfx = sounds.GetComponent<AudioSource>();
            return sounds;
        }

        /// <summary>The jobs that pay the wage and the props around them; the sculpture, printer and power generator are placed by the dungeon generator.</summary>
        static IEnumerable<(char, RoomInfo.Prop)> HouseJobs(DungeonGenerator generator)
        {
            // The disk uses a trigger collider, so it can be picked up without blocking movement.
            var disk = Pickup<Interactable_PickupDisc>("Disk");
            disk.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
            disk.GetComponent<BoxCollider>().isTrigger = true;
            disk.GetComponent<Interactable>().onInteractEvent.AddListener(disk.TryPickup);
            disk.floppyDiskInfo = ScriptableObject.CreateInstance<FloppyDiskInfo>();
            (disk.floppyDiskInfo.possibleNames, disk.floppyDiskInfo.sufix, disk.floppyDiskInfo.minUsage) = (new[] { "Ledger" }, new[] { "Pro" }, new Vector2(50, 50));
            // One good perk at index 7 and one bad perk at index 2.
            disk.floppyDiskInfo.perks_Good = new[] { Perk(7, "More photos") };
            disk.floppyDiskInfo.perks_Bad = new[] { Perk(2, "Louder steps") };

            var pipe = Pickup<DiskPipe>("DiskPipe");
            pipe.GetComponent<Interactable>().onInteractEvent.AddListener(pipe.ButtonPress);
            // The pipe turns to face the player: it is slim enough not to close the corridor beside it.
            pipe.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1, 0.5f);
            // The pipe's only disk is this disk prefab. The disk is not returned as a map prop.
            pipe.diskList = new[] { disk.gameObject };
            pipe.diskSpawnpoint = new GameObject("DiskSpawnpoint").transform;
            pipe.diskSpawnpoint.SetParent(pipe.transform, false);
            // Disks appear one unit in front of the pipe along its own z.
            pipe.diskSpawnpoint.localPosition = new Vector3(0, 0, 1);

            var pc = Pickup<PC>("Computer");
            pc.GetComponent<Interactable>().onInteractEvent.AddListener(() => pc.ToggleState());
            // The PC collider covers the left half of the tile, and the tower's covers the right
            // half. Together they fill one unit of width.
            pc.GetComponent<BoxCollider>().center = new Vector3(-0.25f, 0, 0);
            pc.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1, 1);
            pc.detectRange = 1.5f;
            // Reads the cached green monster, which is index 6 of the monsters array.
            pc.enemyAI_GreenPrefab = monsters[6].GetComponent<EnemyAI_Green>();
            pc.sfx_Alert = Child<AmbienceSound>(pc, "Alert", typeof(AudioSource));
            pc.floppyDiskButtonPrefab = Prefab<UI_FloppyDisk>("FloppyDiskButton", typeof(RectTransform), typeof(UnityEngine.UI.Button), typeof(EventTrigger));
            pc.floppyDiskButtonPrefab.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(pc.floppyDiskButtonPrefab.ClickDisk);
            var diskButton = pc.floppyDiskButtonPrefab;
            // Pointing at a disk shows its name, usage and traits on the PC; leaving it clears them.
            var diskHover = diskButton.GetComponent<EventTrigger>().triggers;
            // The entry order matters. Index 0 is PointerEnter and index 1 is PointerExit, and the
            // two listeners below are attached by those indices.
            diskHover.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter });
            diskHover.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerExit });
            diskHover[0].callback.AddListener(_ => diskButton.PreviewDisk());
            diskHover[1].callback.AddListener(_ => diskButton.ClearPreviewDisk());
            pc.installButton = Child<UnityEngine.UI.Button>(pc, "InstallButton", typeof(RectTransform));
            pc.installButton.onClick.AddListener(pc.InstallButton);
            pc.tabGroup_Loading = Child<RectTransform>(pc, "LoadingTab").gameObject;
            // LoadButton lives inside the LoadingTab and calls TryLoading with true.
            Child<UnityEngine.UI.Button>(pc.tabGroup_Loading.transform, "LoadButton", typeof(RectTransform)).onClick.AddListener(() => pc.TryLoading(true));
            var tower = Child<PC_Tower>(pc, "Tower", typeof(BoxCollider), typeof(Interactable));
            // The tower copies the PC's HouseInteract layer so PlayerInteract can reach it too.
            tower.gameObject.layer = pc.gameObject.layer;
            tower.transform.localPosition = new Vector3(0.25f, 0, 0);
            tower.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1, 1);
            tower.pc = pc;
            // Loading lasts while the button is held. Pressing calls TryLoadDisks(true) and
            // releasing calls TryLoadDisks(false).
            tower.GetComponent<Interactable>().onInteractEvent.AddListener(() => tower.TryLoadDisks(true));
            tower.GetComponent<Interactable>().onInteractUpEvent.AddListener(() => tower.TryLoadDisks(false));

            var printer = Pickup<Printer>("Printer");
            printer.GetComponent<Interactable>().onInteractEvent.AddListener(printer.ToggleState);
            printer.detectRange = 1.5f;
            var tab = Child<Printer_Tab>(printer, "Tab", typeof(RectTransform), typeof(UnityEngine.UI.Button));
            tab.printer = printer;
            tab.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(tab.SendThisToPrint);
            // The printer is handed to the generator rather than returned as a map prop. The power
            // generator and the sculpture are handled the same way.
            generator.printerPrefab = printer.gameObject;

            var power = Pickup<Generator>("PowerGenerator");
            // The generator starts switched on. Repairing follows the same press-and-release
            // pattern as the tower.
            power.generatorOn = true;
            power.ambienceSound = Child<AmbienceSound>(power, "Hum", typeof(AudioSource));
            power.GetComponent<Interactable>().onInteractEvent.AddListener(() => power.TryRepair(true));
            power.GetComponent<Interactable>().onInteractUpEvent.AddListener(() => power.TryRepair(false));
            generator.generatorPrefab = power.gameObject;

            var relic = Pickup<Relic>("Relic");
            // The break bar is an Image nested under a BreakCanvas child of the relic.
            relic.breakBar = Child<UnityEngine.UI.Image>(Child<RectTransform>(relic, "BreakCanvas"), "BreakBar");
            relic.GetComponent<Interactable>().onInteractEvent.AddListener(() => relic.TryBreak(true));
            relic.GetComponent<Interactable>().onInteractUpEvent.AddListener(() => relic.TryBreak(false));
            // Spikes reuse this same Smoke prefab.
            relic.smokePrefab = Content.Prefab("Smoke");
            generator.sculpturePrefab = relic.gameObject;

            var phone = Pickup<Phone>("Phone");
            // The timer range runs from 10 to 20.
            phone.minMaxTimer = new Vector2(10, 20);
            phone.GetComponent<Interactable>().onInteractEvent.AddListener(phone.PickupCall);

            var trash = Pickup<Trash>("Trash");
            trash.sfx_papers = Sounds(trash);
            trash.GetComponent<Interactable>().onInteractEvent.AddListener(() => trash.TryClean(true));
            trash.GetComponent<Interactable>().onInteractUpEvent.AddListener(() => trash.TryClean(false));

            var spikes = Pickup<Spikes>("Spikes");
            // The spikes use an 0.8-wide trigger, so the player walks into them instead of bumping
            // against them.
            spikes.GetComponent<BoxCollider>().isTrigger = true;
            spikes.GetComponent<BoxCollider>().size = new Vector3(0.8f, 1, 0.8f);
            spikes.breakBar = Child<UnityEngine.UI.Image>(Child<RectTransform>(spikes, "BreakCanvas"), "BreakBar");
            spikes.smokePrefab = relic.smokePrefab;
            spikes.GetComponent<Interactable>().onInteractEvent.AddListener(() => spikes.TryBreak(true));
            spikes.GetComponent<Interactable>().onInteractUpEvent.AddListener(() => spikes.TryBreak(false));

            // Only these five props are placed through map codes K, R, H, T and X. The method
            // builds everything eagerly when called, not lazily.
            return new[] { ('K', Prop(pc.gameObject)), ('R', Prop(pipe.gameObject)), ('H', Prop(phone.gameObject)), ('T', Prop(trash.gameObject)), ('X', Prop(spikes.gameObject)) };
        }

        static FloppyDiskPerksInfo Perk(int index, string description)
        {
            var perk = ScriptableObject.CreateInstance<FloppyDiskPerksInfo>();
            (perk.indexPerk, perk.perkDescription) = (index, description);
            return perk;
        }

        static T Child<T>(Component parent, string name, params System.Type[] more) where T : Component
        {
            // Distinct lets a caller list T among the extra types without the object getting two
            // of the same component.
            var go = new GameObject(name, more.Append(typeof(T)).Distinct().ToArray());
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Props placed this way never get a random rotation, and their offset stays at its
        /// default.
        /// </summary>
        static RoomInfo.Prop Prop(GameObject prefab) => new RoomInfo.Prop { prefab = prefab, randomRotation = 0 };

        static void Dungeon(DungeonGenerator generator, MyPooler.ObjectPooler pooler)
        {
            int solid = LayerMask.NameToLayer("Solid");
            GameObject ground = Content.Prefab("Ground", typeof(BoxCollider));
            // The ground's box runs from -0.5 to 0 in height, so its top face sits at the tile's
            // origin.
            ground.layer = solid;
            ground.GetComponent<BoxCollider>().center = new Vector3(0, -0.25f, 0);
            ground.GetComponent<BoxCollider>().size = new Vector3(1, 0.5f, 1);
            GameObject ceiling = Content.Prefab("Ceiling", typeof(BoxCollider)), wall = Content.Prefab("Wall", typeof(BoxCollider));
            ceiling.layer = wall.layer = solid;
            // The ceiling's box runs from 0 to 0.5 above its own origin. The wall is a full unit
            // wide and tall but only 0.1 deep.
            ceiling.GetComponent<BoxCollider>().center = new Vector3(0, 0.25f, 0);
            ceiling.GetComponent<BoxCollider>().size = new Vector3(1, 0.5f, 1);
            wall.GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);

            var door = Pickup<DungeonDoor>("Door");
            door.GetComponent<Interactable>().onInteractEvent.AddListener(door.TryOpenDoor);
            // Every door draws from a pool with a single entry: one key.
            door.keyQuantitiesPool = new[] { new DungeonDoor.KeyQuantity { keysQuantity = 1 } };
            door.boxColl = door.GetComponent<BoxCollider>();
            (door.boxColl.center, door.boxColl.size) = (new Vector3(0, 1, 0), new Vector3(1, 2, 1));
            // A monster's own collider enters the door's trigger, a tile wider than the door, before it meets the door; the trigger is on a
            // layer the player's look passes through, and the door's kinematic body hands its messages to the door.
            var doorTrigger = Child<BoxCollider>(door, "MonsterTrigger");
            (doorTrigger.gameObject.layer, doorTrigger.isTrigger, doorTrigger.center, doorTrigger.size) = (LayerMask.NameToLayer("PropTrigger"), true, new Vector3(0, 1, 0), new Vector3(2, 2, 2));
            // A kinematic body is not moved by physics forces.
            door.gameObject.AddComponent<Rigidbody>().isKinematic = true;

            var exit = Pickup<Interactable_Exit>("Exit");
            exit.GetComponent<BoxCollider>().isTrigger = true;
            // The exit expects one Brass Key (id 3) and shows one icon for it. The icon array
            // matches the key array by index.
            exit.keysItemInfoArray = new[] { Item(3, "Brass Key") };
            exit.keysIcons = new[] { Child<Transform>(exit, "KeyIcon").gameObject };
            exit.GetComponent<Interactable>().onInteractEvent.AddListener(exit.TryExit);
            // Travelling through the exit shows the new level's name.
            exit.onTravelEvent.AddListener(generator.ShowLevelName);

            var key = Pickup<Interactable_Item>("Key", typeof(ItemPrefab), typeof(Rigidbody));
            // Layer 0 takes the key off HouseInteract. It is tagged Drag, as the lantern is.
            key.gameObject.layer = 0;
            key.coll.size = Vector3.one * 0.3f;
            // The key and the exit share one ItemInfo.
            key.itemInfo = exit.keysItemInfoArray[0];
            key.tag = "Drag";
            // Two keys are pooled under the tag ItemPrefab.
            pooler.pools.Add(new MyPooler.ObjectPooler.Pool { tag = "ItemPrefab", prefab = key.gameObject, size = 2 });

            var battery = Pickup<Interactable_PickupBattery>("Battery", typeof(Rigidbody));
            battery.GetComponent<Interactable>().onInteractEvent.AddListener(battery.TryPickup);
            var pills = Pickup<Interactable_PickupPills>("Pills", typeof(Rigidbody));
            pills.GetComponent<Interactable>().onInteractEvent.AddListener(pills.TryPickup);

            var chest = Pickup<Interactable_Chest>("Chest");
            chest.interactable = chest.GetComponent<Interactable>();
            chest.interactable.onInteractEvent.AddListener(chest.TryOpenChest);
            chest.onCompleteEvent.AddListener(chest.UnlockChest);
            chest.onTimerUpEvent.AddListener(chest.LockChest);
            chest.wordBank = ScriptableObject.CreateInstance<WordBank>();
            chest.wordBank.originalWords = new List<string> { "Rot", "limb" };
            chest.minMaxCoins_Small = new Vector2(1, 3);
            // The small and large coins share one prefab. The coin trigger added below therefore
            // rides on every coin either size produces.
            chest.coinGO_Small = chest.coinGO_Big = Content.Prefab("Coin");
            var coin = new GameObject("CoinTrigger", typeof(SphereCollider), typeof(Interactable_Coin));
            coin.transform.SetParent(chest.coinGO_Small.transform, false);
            coin.GetComponent<SphereCollider>().isTrigger = true;

            var search = Pickup<Interactable_Search>("SearchSpot");
            // A search lasts at most 2 and yields the battery prefab. Holding and releasing call
            // TryBreak with true and false.
            search.maxTimeOfSearch = 2;
            search.itemInfoToSpawn = new[] { new Interactable_Search.Item { itemPrefab = battery.gameObject } };
            search.GetComponent<Interactable>().onInteractEvent.AddListener(() => search.TryBreak(true));
            search.GetComponent<Interactable>().onInteractUpEvent.AddListener(() => search.TryBreak(false));

            var cotton = Pickup<Interactable_Item>("SoftCotton", typeof(Rigidbody));
            // Like the key, the cotton leaves HouseInteract and is tagged Drag.
            cotton.gameObject.layer = 0;
            cotton.tag = "Drag";
            cotton.coll.size = Vector3.one * 0.3f;
            cotton.itemInfo = Item(7, "Soft Cotton");
            var use = Child<Consumable>(cotton, "Use");
            use.consumableInfo = ScriptableObject.CreateInstance<ConsumableInfo>();
            // Using the cotton runs the soft cotton handler on its own ConsumableInfo.
            use.consumableInfo.onUseEvent.AddListener(use.consumableInfo.ConsumableUse_SoftCotton);

            // Turns a queued prefab of T into a prop with no rotation and no offset.
            RoomInfo.Prop Spot<T>(string name) where T : Component => Prop(Prefab<T>(name).gameObject);
            var room = ScriptableObject.CreateInstance<RoomInfo>();
            // Rooms are two units high, so the ceiling and the walls stack over that height.
            room.mapHeight = 2;
            room.doorPrefab = door.gameObject;
            // The map is 15×15, with its bottom line first. The full '#' line, ninth from the
            // bottom, crosses the room. A single column of '#' runs through the top and bottom
            // thirds, and the prop codes sit in the rows beside the crossing.
            room.possibleMaps = new[] { Map("......#........", "......#........", "......#........", "......#........", "......#........", "....S#D#GX#....", "....#######....", "....DBCFDKR....",
                "###############", "....SPEOGHT....", "......#........", "......#........", "......#........", "......#........", "......#........") };
            // Each code in Codes becomes one terrain pixel with the same ground, ceiling and wall
            // prefabs, so every prop tile is also floor.
            room.terrainArray = Codes.Select(c => new RoomInfo.MapPixel { pixel = Code(c), prefabGround = ground, prefabCeiling = ceiling, prefabWall_Bottom = wall, prefabWall_Mid = wall, prefabWall_Top = wall }).ToArray();
            // A monster stands in the middle of its tile, clear of the walls (the generator moves every prop 0.2 along z).
            room.pixelsProps = new[] { ('D', Spot<DoorSpawnpoint>("DoorSpawnpoint")), ('S', Spot<SculptureSpawnpoint>("SculptureSpawnpoint")), ('G', Spot<DiskSpawnpoint>("DiskSpawnpoint")),
                ('G', new RoomInfo.Prop { prefab = Prefab<MonsterSpawnpoint>("MonsterSpawnpoint").gameObject, randomRotation = 0, offset = new Vector3(0, 0.5f, -0.2f) }), ('E', Prop(exit.gameObject)), ('B', Prop(battery.gameObject)), ('C', Prop(chest.gameObject)), ('F', Prop(search.gameObject)),
                ('P', Prop(pills.gameObject)), ('O', Prop(cotton.gameObject)) }.Concat(HouseJobs(generator))
                .Select(p => new RoomInfo.MapPixelProp { pixel = Code(p.Item1), probToSpawnInTile = 1, propsArray = new[] { p.Item2 } }).ToArray();

            // The room generator is made with Content.Prefab directly, so it is queued by hand
            // after its two children are attached.
            var roomGenerator = Content.Prefab("Room", typeof(RoomGenerator));
            new GameObject("MeshCombiner", typeof(MeshCombiner)).transform.SetParent(roomGenerator.transform, false);
            new GameObject("GeneratorLight", typeof(GeneratorLight)).transform.SetParent(roomGenerator.transform, false);
            prefabs.Add(roomGenerator);
            generator.roomGeneratorPrefab = roomGenerator.GetComponent<RoomGenerator>();
            generator.GENERATE_DUNGEON = false;
            // In the level maps, only '#' counts as dungeon floor.
            generator.terrainFloorArray = new[] { new DungeonGenerator.MapPixel { pixel = Code('#') } };
            // Each of the six levels has the same small floor map and the single room defined
            // above.
            generator.dungeonLevels = new[] { "The Cellar", "The Halls", "The Depths", "The Pit", "The Bottom", "The End" }.Select(n => new DungeonGenerator.Level
            {
                levelName = n,
                possibleFloorMaps = new[] { Map("#.", "##") },
                roomTypes = new[] { new DungeonGenerator.TypesOfRooms { rooms = new[] { new DungeonGenerator.Room { roomInfo = room } } } },
            }).ToArray();
            generator.randomDoorsTextArray = new[] { "Almost there" };
            // Levels are indexed from 0. The Halls spawn yellow, The Depths spawn red and pink,
            // and The Pit spawns green.
            generator.dungeonLevels[2].spawnRed = generator.dungeonLevels[2].spawnPink = generator.dungeonLevels[3].spawnGreen = generator.dungeonLevels[1].spawnYellow = true;
            // Yellow comes from the cached array at index 5.
            generator.yellowPrefab = monsters[5];
            generator.herPrefab = Monster<EnemyAI_Her>("Her").gameObject;
            var her = generator.herPrefab.GetComponent<EnemyAI_Her>();
            // Her walks to heard sounds, and being seen calls CapturedByCamera.
            her.GetComponent<Enemy_HearSound>().onHearSoundEvent.AddListener(her.GoToSoundPos);
            her.GetComponentInChildren<PlayerLookEnemy>(true).onPlayerSeeEnemyEvent.AddListener(her.CapturedByCamera);
            (her.playerLayer, her.hitLayers, her.playSoundFromArray, her.PS_ScreamAttackMode) = (PlayerLayer, PlayerLayer | LayerMask.GetMask("Solid"), Sounds(her), Sounds(her));
            her.target = null;
            her.AS_Cry = Child<AmbienceSound>(her, "Cry", typeof(AudioSource));

            var pink = Monster<EnemyAI_Pink>("Pink");
            generator.pinkPrefab = pink.gameObject;
            pink.GetComponentInChildren<PlayerLookEnemy>(true).onPlayerSeeEnemyEvent.AddListener(pink.CapturedByCamera);
            (pink.playerLayer, pink.hitLayers, pink.playSoundFromArray, pink.sfx_SawPlayer) = (PlayerLayer, PlayerLayer | LayerMask.GetMask("Solid"), Sounds(pink), Sounds(pink));
            // Pink's dialogue has one line. Option 2 costs 2 keys.
            pink.dialogueInfo = ScriptableObject.CreateInstance<DialogueInfo>();
            var hug = new DialogueInfo.DialogueLine { dialogueLine = "Stay with me.", option1 = "Hug her", option2 = "Pay her", optionKeys2 = 2 };
            hug.onOption1Event.AddListener(() => DialogueManager.instance.NPC_Clown_MoveButton());
            // Finds the first EnemyAI_Pink in the scene when the option is chosen, rather than
            // keeping a reference to the prefab.
            hug.onOption2Event.AddListener(() => Object.FindObjectOfType<EnemyAI_Pink>().DontTakeHug());
            pink.dialogueInfo.dialogueLines = new[] { hug };
        }

        /// <summary>The monsters the manager spawns (bat, rat, skull, watcher, clown), then the yellow and the PC's green.</summary>
        static GameObject[] Monsters()
        {
            // solidMask is ORed with PlayerLayer to make the monsters' hit layers.
            int solidMask = LayerMask.GetMask("Solid");
            var clown = Monster<EnemyAI_Clown>("Clown");
            // The clown and the rat turn gravity back on after Monster turns it off.
            clown.GetComponent<Rigidbody>().useGravity = true;
            (clown.hitLayer, clown.target) = (PlayerLayer | solidMask, null);
            clown.dialogueInfo = ScriptableObject.CreateInstance<DialogueInfo>();
            var balloon = new DialogueInfo.DialogueLine { dialogueLine = "A balloon for you!", option1 = "Take it", option2 = "Pay him", optionKeys2 = 2 };
            // Taking the balloon looks up the live clown and then closes the dialogue. Paying him
            // calls DontTakeBalloon instead.
            balloon.onOption1Event.AddListener(() => Object.FindObjectOfType<EnemyAI_Clown>().TakeBalloon());
            balloon.onOption1Event.AddListener(() => DialogueManager.instance.DisableDialogue());
            balloon.onOption2Event.AddListener(() => Object.FindObjectOfType<EnemyAI_Clown>().DontTakeBalloon());
            clown.dialogueInfo.dialogueLines = new[] { balloon };

            var bat = Monster<EnemyAI_Bat>("Bat");
            // The bat walks to the positions of sounds it hears.
            bat.GetComponent<Enemy_HearSound>().onHearSoundEvent.AddListener(bat.GoToSoundPos);
            (bat.playerLayer, bat.hitLayers, bat.target) = (PlayerLayer, PlayerLayer | solidMask, null);

            var rat = Monster<EnemyAI_Rat>("Rat");
            (rat.GetComponent<Rigidbody>().useGravity, rat.playerLayer, rat.sfx_Idle.clip, rat.target) = (true, PlayerLayer, new AudioClip(), null);

            var yellow = Monster<EnemyAI_Yellow>("Yellow");
            // Being seen switches the yellow monster to attack mode.
            yellow.GetComponentInChildren<PlayerLookEnemy>(true).onPlayerSeeEnemyEvent.AddListener(yellow.ChangeToAttackMode);
            (yellow.playerLayer, yellow.hitLayers, yellow.playSoundFromArray) = (PlayerLayer, PlayerLayer | solidMask, Sounds(yellow));

            // The green reads the look timer on its own object: it is seen there.
            var green = Monster<EnemyAI_Green>("Green");
            // Here the body itself moves to Monster, instead of only the Look child.
            green.gameObject.layer = LayerMask.NameToLayer("Monster");
            // Monster already wired the tree, so the added PlayerLookEnemy is wired on its own.
            Wiring.Wire(green.gameObject.AddComponent<PlayerLookEnemy>(), 0);
            (green.playerLayer, green.playSoundFromArray) = (PlayerLayer, Sounds(green));

            var skull = Monster<EnemyAI_Skull>("Skull");
            (skull.GetComponent<SphereCollider>().isTrigger, skull.hitLayers) = (true, PlayerLayer | solidMask);
            skull.GetComponentInChildren<PlayerLookEnemy>(true).onPlayerSeeEnemyEvent.AddListener(skull.PlayerSawEnemy);

            var watcher = Monster<EnemyAI_Watcher>("Watcher");
            (watcher.playerLayer, watcher.onSeePlayerSentences, watcher.destroyParticles) = (PlayerLayer, new[] { "I see you" }, Content.Prefab("Smoke"));
            // The array order is what the indices in Build and HouseJobs depend on.
            return new[] { bat.gameObject, rat.gameObject, skull.gameObject, watcher.gameObject, clown.gameObject, yellow.gameObject, green.gameObject };
        }
    }
}

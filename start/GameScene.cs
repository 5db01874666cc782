/*
 * Assembles the game scene entirely in code. It spawns the player with its controller, input,
 * audio and gameplay components, and places the given camera under a pivot at eye height. Then it
 * spawns one object per manager type, and fills the managers' references and fixed-size arrays
 * from GameContent and Content. The area Setup methods run next in a fixed order. After them come
 * the steps that need every area's content registered: the recipes, the building part list, the
 * grouping of items by type, and the numbering of props and creatures among Content.Prefabs. Under
 * and UiButton are helpers the area files use to build inspector-style children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EasyBuildSystem.Features.Runtime.Buildings.Manager;
using EasyBuildSystem.Features.Runtime.Buildings.Part;
using EasyBuildSystem.Features.Runtime.Buildings.Placer;
using MyPooler;
using TelviVel.FirstPersonController;
using UnityEngine;

namespace Start
{
    /// <summary>Scene_Game [1]: the managers, the player and the archipelago's data.</summary>
    public static partial class GameScene
    {
        /// <summary>
        /// One object is spawned per type listed here. Later code finds each one with objects.Get,
        /// so a manager missing from this list leaves that lookup empty.
        /// </summary>
        static readonly Type[] managers =
        {
            typeof(SaveDataGarden), typeof(ArchipelagoManager), typeof(IslandsManager), typeof(ItemList), typeof(UpgradesData), typeof(GameStats), typeof(ArtifactsManager),
            typeof(InventoryManager), typeof(ToolsManager), typeof(InteractManager), typeof(StatusManager), typeof(CraftManager), typeof(ResearchManager), typeof(DayNightCycle),
            typeof(PauseUI), typeof(AudioManager2), typeof(MusicManager), typeof(AmbienceEventsManager), typeof(AmbientSoundsManager), typeof(BottlesManager), typeof(TasksManager),
            typeof(GameVersionManager), typeof(LevelManager), typeof(LoadingScreenBG), typeof(FlashScreen), typeof(Crosshair), typeof(DeathManager),
            typeof(BuildsMaterialManager), typeof(CaveManager), typeof(MineManager), typeof(FinalManager), typeof(PetManager), typeof(SummonsManager), typeof(TeleportPlatformManager),
            typeof(ZoneManager), typeof(NoUIMode), typeof(CameraMode), typeof(RecordGif), typeof(HoldClickModeAtStart), typeof(MSMoveObjects), typeof(InvAlertNewItem),
            typeof(UI_ChestManager), typeof(UI_SplittingMenu), typeof(UI_MarketManager), typeof(UI_TradePostManager), typeof(UI_CreditShopManager), typeof(UI_MeteoriteFinderManager),
            typeof(UI_NotesManager), typeof(UI_PetManager), typeof(UI_BedManager), typeof(UI_SpreaderManager), typeof(UI_Tooltip_Item), typeof(UI_Tooltip_Builds),
            typeof(UI_Tooltip_BuildsMaterials), typeof(UI_BuildsMaterialsExtraManager), typeof(UI_ExtraBuildsPanelsManager), typeof(GameManagerGarden), typeof(CameraShake),
            typeof(BuildingManager), typeof(BuildingPlacer), typeof(PetAI_Fly)
        };

        /// <summary>
        /// The camera passed in is moved under the player's pivot, so it follows the player from
        /// then on.
        /// </summary>
        public static void Build(GameObject camera)
        {
            GameObject player = Wiring.SpawnOne("Player", typeof(CharacterController), typeof(FirstPersonController), typeof(CharacterInput), typeof(CameraInput), typeof(FirstPersonControllerAudio),
                typeof(PlayerGarden), typeof(PlayerGardenInventory), typeof(PlayerGardenMissions), typeof(PlayerSkills), typeof(PlayerPlaceCrop), typeof(PlayerFishingManager));
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            // Made where the game's own fallback spawn is (IsleParentGenerator.TeleportPlayer), above where the island will be.
            player.transform.position = new Vector3(0, 10, 0);
            var pivot = new GameObject("CameraPivot");
            pivot.transform.SetParent(player.transform, false);
            // The view at eye height, 0.4 below the top of the 2-unit controller.
            pivot.transform.localPosition = new Vector3(0, 1.6f, 0);
            camera.transform.SetParent(pivot.transform, false);
            // Shots leave from the player's view.
            camera.AddComponent<PlayerWeaponManager>();
            // The pivot, not the camera, carries the CameraController, and the controller's
            // cameraTransform points at the same pivot.
            pivot.AddComponent<CameraController>();
            player.GetComponent<FirstPersonController>().cameraTransform = pivot.transform;

            var objects = Wiring.Spawn(managers);
            // The pooler is spawned on its own and appended, so objects.Get can still find it.
            objects.Add(Wiring.Spawn(typeof(ObjectPooler))[0]);
            var pooler = objects.Get<ObjectPooler>();
            // Every pool starts with one instance under its tag string.
            pooler.pools.Add(new ObjectPooler.Pool { tag = "Particle_HitProp", prefab = Content.Prefab("Particle_HitProp", typeof(ParticleSystem), typeof(ObjectPooled_Particle)), size = 1 });
            pooler.pools.Add(new ObjectPooler.Pool { tag = "Particle_HitPropCrit", prefab = Content.Prefab("Particle_HitPropCrit", typeof(ParticleSystem), typeof(ObjectPooled_Particle)), size = 1 });
            pooler.pools.Add(new ObjectPooler.Pool { tag = "ItemPrefab", prefab = GameContent.ItemPrefab.gameObject, size = 1 });
            pooler.pools.Add(new ObjectPooler.Pool { tag = "creditOrbPrefab", prefab = Content.Prefab("CreditOrb", typeof(SphereCollider), typeof(CreditOrb)), size = 1 });
            objects.Get<SaveDataGarden>().objectPoolerTrans = pooler.transform;
            objects.Get<SaveDataGarden>().letterInSea = GameContent.LastLetter;
            objects.Get<ItemList>().itemPrefab = GameContent.ItemPrefab;
            objects.Get<ItemList>().itemList = GameContent.Items;
            objects.Get<ArchipelagoManager>().blocksList = Content.BiomeBlocks;
            objects.Get<ArchipelagoManager>().archipelagosInfoList = new[] { GameContent.Archipelago };
            objects.Get<ArchipelagoManager>().isleParentGeneratorPrefab = GameContent.IsleParent;
            // Sized by ItemCount, so these three arrays can be indexed directly by item ID.
            objects.Get<InventoryManager>().itemsInInv = new int[GameContent.ItemCount];
            objects.Get<InventoryManager>().itemesPickedInTotal = new int[GameContent.ItemCount];
            objects.Get<CraftManager>().craftedTimesList = new int[GameContent.ItemCount];
            // Fixed lengths: indices at or past 100 research recipes, 100 skills, 13 artifact
            // slots, 10 stats or 90 achievements do not fit these arrays.
            objects.Get<ResearchManager>().recipesUnlocked = new int[100];
            objects.Get<UpgradesData>().skillsTiers = new int[100];
            objects.Get<UpgradesData>().skillsUnlocked = new bool[100];
            objects.Get<ArtifactsManager>().artifactsInUseList = new ItemInfo[13];
            objects.Get<GameStats>().statsArray = new int[10];
            objects.Get<GameStats>().achievementsUnlocked = new bool[90];
            // XP needed grows linearly from 10 at level 0 to 1000 at level 100, so level 50 needs
            // 505.
            player.GetComponent<PlayerGarden>().levelXPCurve = AnimationCurve.Linear(0, 10, 100, 1000);
            // Two plain layout objects serve as tab parents: the first for the settings
            // categories, the second for the skill categories.
            var tabs = Wiring.Spawn(typeof(UnityEngine.UI.HorizontalLayoutGroup), typeof(UnityEngine.UI.HorizontalLayoutGroup));
            objects.Get<PauseUI>().settingCategoryChangeList = new[] { Under<UI_SettingChangeCat>(tabs[0]) };
            objects.Get<UI_CreditShopManager>().skillCategoryChangeList = new[] { Under<UI_SkillChangeCat>(tabs[1]) };
            objects.Get<StatusManager>().effectsPowerList = new float[20];
            objects.Get<StatusManager>().currEffectsList = new bool[20];
            // Twenty status entries, matching the 20-long effect power and effect flag arrays
            // above.
            objects.Get<StatusManager>().statusList = Enumerable.Range(0, 20).Select(i => ScriptableObject.CreateInstance<StatusInfo>()).ToArray();
            objects.Get<ZoneManager>().zones = new[] { new ZoneManager.Zone { zoneParent = new GameObject("Zone") } };

            // Runs in this order; SetupAmbience comes last, and it reads builds and content that
            // the earlier areas may also use.
            SetupPlayer(objects, player);
            SetupBuilds(objects, player);
            SetupMachines(objects, player);
            SetupCreatures(objects, player);
            SetupProgress(objects, player);
            SetupWorld(objects, player);
            SetupAmbience(objects, player);
            PlayerRecipes();
            // Read only after every Setup, so the part list holds all builds the areas registered.
            objects.Get<BuildingManager>().BuildingPartReferences = new List<BuildingPart>(Builds.Parts);
            objects.Get<ItemList>().itemsTypes = GameContent.ItemsTypes;
            var prefabs = Content.Prefabs.Cast<Transform>().ToList();
            var props = prefabs.Select(t => t.GetComponent<PropConfig>()).Where(p => p != null).ToArray();
            // Each prop's index is its position among the prop prefabs in Content.Prefabs' child
            // order, so the third prop child gets 2. The same array goes to SaveDataGarden, so
            // each index matches the prop's place in propsReferenceList.
            for (int i = 0; i < props.Length; i++) props[i].propIndex = i;
            objects.Get<SaveDataGarden>().propsReferenceList = props;
            var creatures = prefabs.Select(t => t.GetComponent<CreatureProperties>()).Where(c => c != null).ToArray();
            // Creatures are numbered the same way, by their position among the creature prefabs.
            for (int i = 0; i < creatures.Length; i++) creatures[i].creatureIndex = i;
            objects.Get<SaveDataGarden>().creatureReferenceList = creatures;
        }

        // Each area's content and wiring, in its own file.
        static partial void SetupPlayer(List<GameObject> objects, GameObject player);
        /// <summary>
        /// Under C# rules, a partial void with no body anywhere is removed together with its call,
        /// so an area without a file is simply skipped.
        /// </summary>
        static partial void SetupBuilds(List<GameObject> objects, GameObject player);
        static partial void SetupMachines(List<GameObject> objects, GameObject player);
        static partial void SetupCreatures(List<GameObject> objects, GameObject player);
        static partial void SetupProgress(List<GameObject> objects, GameObject player);
        static partial void SetupWorld(List<GameObject> objects, GameObject player);
        static partial void SetupAmbience(List<GameObject> objects, GameObject player);

        /// <summary>A new child holding one component, as an inspector's list entry would be.</summary>
        public static T Under<T>(GameObject parent) where T : Component
        {
            // The RectTransform lets the child sit under UI layout groups.
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>A button of that name under the parent, its onClick wired to the action as an inspector would hold it.</summary>
        public static UnityEngine.UI.Button UiButton(GameObject parent, string name, UnityEngine.Events.UnityAction action)
        {
            // The button is named after the Under call, so the given name replaces the type name.
            var button = Under<UnityEngine.UI.Button>(parent);
            button.name = name;
            button.onClick.AddListener(action);
            return button;
        }
    }
}

/*
 * Sets up the builds of the game scene: each build is made by its property on first read, through
 * Builds.Make, Builds.On and the Recipe helper, and cached in a static field so every later read
 * returns the same object. Builds read one another as they are made: Research reads CelestialView,
 * UnlockNearCrafts reads Workbench, and the workbench and the fuser share the cached Brick.
 * SetupBuilds reads every property in a fixed order, then fills the inventory's build menu, the
 * tooltips, the player's garden inventory and the research, craft, chest, splitting and material
 * menus with children and prefabs made here. Every recipe overwrites an existing ItemInfo in
 * GameContent.Items rather than adding one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>Builds area: the build menu, the builds' materials and colours, workbenches, research, chests and logistics.</summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Caches for the builds. Each stays null until its property is first read. A destroyed
        /// Unity object also compares equal to null, and in that case the property builds it again.
        /// </summary>
        static GardenItem floor;
        static Build_Craft workbench;
        static Build_Fuser fuser;
        static Build_CelestialView celestialView;
        static Build_Research research;
        static Build_Chest chest;
        static Build_Collector collector;
        static Build_Supplier supplier;
        static Build_Stacker stacker;
        static Build_CollectorInv vacuum;
        static Build_CollectorVoid collectorVoid;
        static Build_UnlockNearCrafts unlockNearCrafts;
        static Build_Throttle throttle;
        static Build_ElectrifyBuilds electricPole;
        static Build_ReceptionTower receptionTower;
        // Room in the per-build arrays (count built, recipe unlocked) for every area's builds, which are made after these.
        const int MaxBuilds = 256;
        /// <summary>
        /// Item index that the gloves recipe is written into. Recipe reuses the ItemInfo at this
        /// index in GameContent.Items.
        /// </summary>
        public const int Gloves = 172;
        /// <summary>
        /// Cached by the Brick property, so the fuser's output and the workbench's brick recipe are
        /// one and the same ItemInfo.
        /// </summary>
        static ItemInfo brick;
        /// <summary>
        /// Cached by BuildMaterials. The material list and the single Basic category both hold this
        /// same array.
        /// </summary>
        static BuildsMaterialInfo[] buildMaterials;
        /// <summary>
        /// One prefab component per UI type, filled by UiPrefab. An entry whose object has been
        /// destroyed is made again on the next request.
        /// </summary>
        static readonly Dictionary<Type, Component> uiPrefabs = new Dictionary<Type, Component>();

        /// <summary>A plain floor tile that takes a material and a colour.</summary>
        public static GardenItem Floor
        {
            get
            {
                // The customizer is pointed back at the floor and given its single renderer before
                // the save and load hooks are added, so those hooks find it ready.
                if (floor == null)
                {
                    floor = Builds.Make("Floor", Builds.Cost((1, 2)), typeof(MeshRenderer), typeof(BuildCustomizer));
                    var custom = floor.GetComponent<BuildCustomizer>();
                    custom.gardenItem = floor;
                    custom.models = new Renderer[] { floor.GetComponent<MeshRenderer>() };
                    // The renderer gets a fresh Material of its own rather than one shared with
                    // other builds, so recolouring the floor touches only this one.
                    custom.models[0].sharedMaterial = new Material((Shader)null);
                    // Save and load are routed to the customizer, the component that holds the
                    // floor's material and colour choice.
                    floor.onSaveGameEvent.AddListener(custom.SaveData);
                    floor.onLoadGameEvent.AddListener(custom.LoadData);
                }
                return floor;
            }
        }

        /// <summary>An item of the builds' range made at a workbench from the given materials.</summary>
        static ItemInfo Recipe(int index, string name, int seconds, params (int item, int quantity)[] materials)
        {
            // Recipe does not create an item. It renames and overwrites the ItemInfo already at
            // that index, so two calls for the same index leave the last call's name, time and
            // materials.
            ItemInfo item = GameContent.Items[index];
            item.name = item.itemName = name;
            item.secondsToCraft = seconds;
            // Each (item, quantity) pair becomes a material entry pointing at GameContent.Items at
            // that index. With no pairs the list is empty, as for the Holy Prism below.
            item.itemMaterialList = materials.Select(m => new ItemInfo.ItemMaterial { itemInfo = GameContent.Items[m.item], quantityNeeded = m.quantity }).ToArray();
            return item;
        }

        /// <summary>
        /// Made on first use by either the workbench or the fuser, whichever comes first. It takes
        /// two of item 2 and one second to craft.
        /// </summary>
        static ItemInfo Brick => brick ??= Recipe(65, "Brick", 1, (2, 2));

        /// <summary>A workbench that makes planks from wood and bricks from stone, fed by the suppliers near it.</summary>
        public static Build_Craft Workbench
        {
            get
            {
                if (workbench == null)
                {
                    // Builds.Make gets a method name as a string, in the same way Builds.On gets
                    // the names of the handlers it wires.
                    workbench = Builds.Make<Build_Craft>("Workbench", Builds.Cost((1, 5)), "OpenCraftMenu");
                    // Gloves (artifact 6): a click on a crafting workbench takes a fifth of the craft's time off.
                    ItemInfo gloves = Recipe(Gloves, "Gloves", 3, (1, 5), (2, 5));
                    (gloves.itemType, gloves.artifactIndex, gloves.artifactEfficiency) = (ItemInfo.ItemType.Artifact, 6, 20);
                    // Picking the gloves up is what runs ActivateArtifact. The artifact index and
                    // efficiency set just above are in place before any pickup can happen.
                    gloves.onPickupEvent.AddListener(gloves.ActivateArtifact);
                    // Weapons and Summons later replace this array with a longer copy. They read
                    // Workbench to do so, which makes the workbench first if it does not exist
                    // yet.
                    workbench.craftRecipesList = new[] { Recipe(64, "Plank", 2, (1, 2)), Brick, gloves };
                    // A straight curve from (0,0) to (1,1). The fuser, the research station and
                    // the throttle use the same one.
                    workbench.workingCurve = AnimationCurve.Linear(0, 0, 1, 1);
                    // The build's GardenItemInfo points back at this crafting component, so code
                    // holding only the info can reach the workbench.
                    workbench.gardenItem.gardenItemInfo.buildingCraft = workbench;
                    // On placing, the workbench looks for suppliers near it. The names of the
                    // event handlers are matched as strings, so renaming a handler breaks its
                    // wiring without any compile error.
                    Builds.On(workbench.gardenItem.onPlacedEvent, workbench, "FindNearAddicionalSupplier");
                    // The second interaction calls AccelerateCraftByHand, the click that the
                    // gloves' artifact works through.
                    Builds.On(workbench.interactable.onInteract2Event, workbench, "AccelerateCraftByHand");
                }
                return workbench;
            }
        }

        /// <summary>A fuser that turns two stones into a brick at once.</summary>
        public static Build_Fuser Fuser
        {
            get
            {
                if (fuser == null)
                {
                    // The fuser also carries a Build_ClickerReceiver component besides its own.
                    fuser = Builds.Make<Build_Fuser>("Fuser", Builds.Cost((2, 5)), "TryFuseItems", typeof(Build_ClickerReceiver));
                    // Reading Brick here creates the brick if the workbench has not yet been made.
                    fuser.itemSelectedToFuse = Brick;
                    fuser.workingCurve = AnimationCurve.Linear(0, 0, 1, 1);
                }
                return fuser;
            }
        }

        /// <summary>A celestial view that turns a holy mushroom (item 317, made at the workbench) into a prism.</summary>
        public static Build_CelestialView CelestialView
        {
            get
            {
                if (celestialView == null)
                {
                    celestialView = Builds.Make<Build_CelestialView>("CelestialView", Builds.Cost((2, 5)), "TryFuseItems");
                    // Recipe is called with no materials, so the prism is named and timed but its
                    // material list is empty.
                    celestialView.holyPrismItem = Recipe(66, "Holy Prism", 1);
                }
                return celestialView;
            }
        }

        /// <summary>A research station whose one recipe slot, open from the start, unlocks the celestial view.</summary>
        public static Build_Research Research
        {
            get
            {
                if (research == null)
                {
                    research = Builds.Make<Build_Research>("Research", Builds.Cost((2, 5)), "OpenCraftMenu");
                    research.buildName = "Research";
                    research.workingCurve = AnimationCurve.Linear(0, 0, 1, 1);
                    Builds.On(research.interactable.onInteract2Event, research, "AccelerateCraftByHand");
                    // Reading CelestialView here makes the view first if needed, so the research
                    // slot below always holds a made build's info.
                    GardenItemInfo view = CelestialView.gardenItem.gardenItemInfo;
                    view.creditsToResearch = 50;
                    view.secondsToResearch = 3;
                    // A single slot, index 0, open from the start, that lists only the view.
                    // SetupBuilds walks these slots to mark each listed build as locked.
                    research.craftRecipesList = new[] { new Build_Research.RecipeSlot { recipeSlotIndex = 0, unlockedAtStart = true, recipesInfo = new[] { view } } };
                }
                return research;
            }
        }

        /// <summary>A chest: its contents are copied with it and dropped to the player when it is dismantled.</summary>
        public static Build_Chest Chest
        {
            get
            {
                if (chest == null)
                {
                    // The chest uses Build_NormalChest as its extra component. Its main
                    // interaction opens the craft menu, which is also the chest menu it uses.
                    chest = Builds.Make<Build_Chest>("Chest", Builds.Cost((1, 4)), "OpenCraftMenu", typeof(Build_NormalChest));
                    chest.canToggleAutoFill = true;
                    chest.gardenItem.copyBuildType = 0;
                    // Dismantling runs DropItemsFromBreak, and looking away from the chest runs
                    // HideViewPanel.
                    Builds.On(chest.gardenItem.onBreakBuildEvent, chest, "DropItemsFromBreak");
                    Builds.On(chest.gardenItem.interactable.onNotLookAtEvent, chest, "HideViewPanel");
                }
                return chest;
            }
        }

        /// <summary>A machine with its own chest (kind 1, the one a stacker in supplier mode fills), opened by interacting; interact2 is the machine's own action.</summary>
        static T ChestMachine<T>(string name, string interact2) where T : Component
        {
            // Make gets no main-interaction method here. Both interactions are wired below
            // instead: the first to the inner chest's menu, the second to T's own action.
            T build = Builds.Make<T>(name, Builds.Cost((1, 4)), null, typeof(Build_Chest), typeof(Build_RangeConfig));
            var box = build.GetComponent<Build_Chest>();
            box.subChestTypeIndex = 1;
            Builds.On(box.gardenItem.interactable.onInteractEvent, box, "OpenCraftMenu");
            Builds.On(box.gardenItem.interactable.onInteract2Event, build, interact2);
            // Save, load and break all go to the inner Build_Chest, so whatever the machine holds
            // is saved with it and dropped when it is dismantled.
            Builds.On(box.gardenItem.onSaveGameEvent, box, "SaveData");
            Builds.On(box.gardenItem.onLoadGameEvent, box, "LoadData");
            Builds.On(box.gardenItem.onBreakBuildEvent, box, "DropItemsFromBreak");
            return build;
        }

        /// <summary>A collector: sweeps the dropped items around it into its chest.</summary>
        public static Build_Collector Collector
        {
            get
            {
                if (collector == null)
                {
                    collector = ChestMachine<Build_Collector>("Collector", "TakeOutItems");
                    // The item mask keeps sweeping to the Coin layer. CollectorVoid and Vacuum use
                    // the same mask.
                    collector.itemMask = LayerMask.GetMask("Coin");
                }
                return collector;
            }
        }

        /// <summary>A supplier: fills its chest from the chests and collectors around it and feeds the workbenches near it.</summary>
        public static Build_Supplier Supplier
        {
            get
            {
                if (supplier == null)
                {
                    supplier = ChestMachine<Build_Supplier>("Supplier", "TakeOutItems");
                    // These events go to the supplier's chest field rather than the supplier
                    // itself. Placing refreshes the chest inventories it draws from, and breaking
                    // removes them.
                    Builds.On(supplier.gardenItem.onPlacedEvent, supplier.chest, "UpdateChestInventories");
                    Builds.On(supplier.gardenItem.onBreakBuildEvent, supplier.chest, "RemoveChestInventories");
                }
                return supplier;
            }
        }

        /// <summary>A stacker: moves the inventory's items into the chests around it that already hold them.</summary>
        public static Build_Stacker Stacker
        {
            get
            {
                if (stacker == null)
                {
                    stacker = Builds.Make<Build_Stacker>("Stacker", Builds.Cost((1, 4)), "StackInvItems", typeof(Build_RangeConfig));
                    // The main interaction stacks the inventory's items, and the second one
                    // switches the stacker between its stack types.
                    Builds.On(stacker.interactable.onInteract2Event, stacker, "ToggleStackType");
                }
                return stacker;
            }
        }

        /// <summary>A void collector: sends the dropped items around it straight to the inventory.</summary>
        public static Build_CollectorVoid CollectorVoid
        {
            get
            {
                if (collectorVoid == null)
                {
                    // No main-interaction method is given, so the void collector only works on its
                    // own and through its range config.
                    collectorVoid = Builds.Make<Build_CollectorVoid>("CollectorVoid", Builds.Cost((2, 4)), null, typeof(Build_RangeConfig));
                    collectorVoid.itemMask = LayerMask.GetMask("Coin");
                }
                return collectorVoid;
            }
        }

        /// <summary>A build that, next to a workbench, adds the tile recipe to it.</summary>
        public static Build_UnlockNearCrafts UnlockNearCrafts
        {
            get
            {
                if (unlockNearCrafts == null)
                {
                    unlockNearCrafts = Builds.Make<Build_UnlockNearCrafts>("UnlockNearCrafts", Builds.Cost((2, 4)), null, typeof(Build_CheckNearSynergies));
                    // Reading Workbench makes it first if needed, so workbenchToApply is always a
                    // made build's info.
                    unlockNearCrafts.workbenchToApply = Workbench.gardenItem.gardenItemInfo;
                    // The Tile recipe lives only in this list and is not in the workbench's own
                    // array. It takes one of item 2 and ten seconds, and breaking this build runs
                    // RemoveWorkbenchRecipes.
                    unlockNearCrafts.moreCraftRecipesList = new[] { Recipe(67, "Tile", 10, (2, 1)) };
                    Builds.On(unlockNearCrafts.GetComponent<GardenItem>().onBreakBuildEvent, unlockNearCrafts, "RemoveWorkbenchRecipes");
                }
                return unlockNearCrafts;
            }
        }

        /// <summary>A throttle: fuelled with water (item 140), it finishes a craft of the workbenches around it every five seconds.</summary>
        public static Build_Throttle Throttle
        {
            get
            {
                if (throttle == null)
                {
                    throttle = Builds.Make<Build_Throttle>("Throttle", Builds.Cost((2, 4)), "TryAddFuel", typeof(Build_RangeConfig));
                    // Its fuel is the item at the Water index. The reception tower uses the same
                    // fuel item.
                    throttle.fuelInfo = GameContent.Items[Water];
                    throttle.workingCurve = AnimationCurve.Linear(0, 0, 1, 1);
                    // The main interaction adds fuel and the second one takes it out. Breaking the
                    // throttle drops its items like a chest does.
                    Builds.On(throttle.interactable.onInteract2Event, throttle, "TryRemoveFuel");
                    Builds.On(throttle.gardenItem.onBreakBuildEvent, throttle, "DropItemsFromBreak");
                }
                return throttle;
            }
        }

        /// <summary>A vacuum: a collector whose chest, once electrified, the island's reception towers empty to the player.</summary>
        public static Build_CollectorInv Vacuum
        {
            get
            {
                if (vacuum == null)
                {
                    // Built through ChestMachine, so it has the same inner chest, with its save,
                    // load and break wiring, as the collector and the supplier.
                    vacuum = ChestMachine<Build_CollectorInv>("Vacuum", "TakeOutItems");
                    vacuum.itemMask = LayerMask.GetMask("Coin");
                    // Placing runs two handlers: one joins the list named IPG and one looks for
                    // electrifiers near the vacuum. Breaking the vacuum leaves the list.
                    Builds.On(vacuum.gardenItem.onPlacedEvent, vacuum, "AddToIPGList");
                    Builds.On(vacuum.gardenItem.onPlacedEvent, vacuum, "FindNearAddicionalElectrifiers");
                    Builds.On(vacuum.gardenItem.onBreakBuildEvent, vacuum, "RemoveToIPGList");
                }
                return vacuum;
            }
        }

        /// <summary>An electric pole: electrifies the vacuums in its radius.</summary>
        public static Build_ElectrifyBuilds ElectricPole
        {
            get
            {
                if (electricPole == null)
                {
                    // No main-interaction method is given. The pole acts only when it is placed or
                    // broken, adding or removing electricity.
                    electricPole = Builds.Make<Build_ElectrifyBuilds>("ElectricPole", Builds.Cost((2, 4)), null);
                    Builds.On(electricPole.GetComponent<GardenItem>().onPlacedEvent, electricPole, "UpdateElectricity");
                    Builds.On(electricPole.GetComponent<GardenItem>().onBreakBuildEvent, electricPole, "RemoveElectricity");
                }
                return electricPole;
            }
        }

        /// <summary>A reception tower: fuelled with water (item 140), it hands the electrified vacuums' items to the player near it.</summary>
        public static Build_ReceptionTower ReceptionTower
        {
            get
            {
                if (receptionTower == null)
                {
                    // Its main interaction adds water, and the second one takes it out again.
                    receptionTower = Builds.Make<Build_ReceptionTower>("ReceptionTower", Builds.Cost((2, 4)), "TryAddFuel");
                    receptionTower.fuelInfo = GameContent.Items[Water];
                    Builds.On(receptionTower.interactable.onInteract2Event, receptionTower, "TryRemoveFuel");
                }
                return receptionTower;
            }
        }

        /// <summary>A child named as given, holding T, under a chain of plain groups as deep as the menu's code climbs from it.</summary>
        static T Nested<T>(GameObject parent, string name, int depth) where T : Component
        {
            // Each pass takes a bare RectTransform child from Under and steps into it. Depth 2
            // gives parent, group, group, then the part; depth 0 puts the part directly under
            // parent.
            for (int i = 0; i < depth; i++) parent = Under<RectTransform>(parent).gameObject;
            T part = Under<T>(parent);
            part.name = name;
            return part;
        }

        /// <summary>Plain wood (free, recolourable in three colours) and stone (costs stone).</summary>
        static BuildsMaterialInfo[] BuildMaterials
        {
            get
            {
                if (buildMaterials == null)
                    buildMaterials = new[] { ("Wood", 0), ("Stone", 3) }.Select((m, i) =>
                    {
                        var info = ScriptableObject.CreateInstance<BuildsMaterialInfo>();
                        info.name = info.materialName = m.Item1;
                        info.materialIndex = i;
                        info.canRecolor = true;
                        // Each material gets three 1x1 textures. SetupBuilds turns Wood's textures
                        // after the first into paint icons, so there are two icons.
                        info.materialsTextureList = Enumerable.Range(0, 3).Select(t => new Texture2D(1, 1)).ToArray();
                        // An amount of 0 gives an empty material list, so Wood costs nothing,
                        // while Stone takes three of item 2.
                        info.itemMaterialList = m.Item2 == 0 ? new BuildsMaterialInfo.ItemMaterial[0] : new[] { new BuildsMaterialInfo.ItemMaterial { itemInfo = GameContent.Items[2], quantityNeeded = m.Item2 } };
                        return info;
                    }).ToArray();
                return buildMaterials;
            }
        }

        /// <summary>A UI prefab holding one component, its engine parts wired; added once parented so that it does not wake.</summary>
        static T UiPrefab<T>() where T : Component
        {
            // A new prefab is made when the type has no entry or its cached object has been
            // destroyed. Otherwise every call with that T returns the same component.
            if (!uiPrefabs.TryGetValue(typeof(T), out Component c) || c == null)
            {
                GameObject go = Content.Prefab(typeof(T).Name, typeof(RectTransform));
                c = go.AddComponent<T>();
                // Wiring runs after the component is added, so it sees the component on the new
                // prefab.
                Wiring.WireTree(go);
                uiPrefabs[typeof(T)] = c;
            }
            return (T)c;
        }

        /// <summary>
        /// Calls Under count separate times, giving count children in order. Four gives the four
        /// tooltip entries used below.
        /// </summary>
        static T[] UnderMany<T>(GameObject parent, int count) where T : Component => Enumerable.Range(0, count).Select(i => Under<T>(parent)).ToArray();

        /// <summary>
        /// The build properties are read first because the menus below read from them, for example
        /// Research.craftRecipesList and BuildMaterials.
        /// </summary>
        static partial void SetupBuilds(List<GameObject> objects, GameObject player)
        {
            _ = Workbench; // build index 0, the one the first task asks to place
            _ = Floor;
            _ = Fuser;
            _ = CelestialView;
            _ = Research;
            _ = Chest;
            _ = Collector;
            _ = Supplier;
            _ = Stacker;
            _ = CollectorVoid;
            _ = UnlockNearCrafts;
            _ = Throttle;
            _ = Vacuum;
            _ = ElectricPole;
            _ = ReceptionTower;
            var inventory = objects.Get<InventoryManager>();
            // The build menu has a single category, named Builds, that shows Builds.Menu.
            inventory.buildCategories = new[] { new InventoryManager.BuildCategory { buildCatName = "Builds", CategoriesList = new[] { Builds.Menu } } };
            // The build buttons go into a HorizontalLayoutGroup child of the inventory.
            inventory.buildingsGroupTrans = Under<HorizontalLayoutGroup>(inventory.gameObject).transform;
            inventory.buildCatButtonPrefab = UiPrefab<UI_BuildsCategoryChange>();
            inventory.buildRecipePrefab = UiPrefab<UI_BuildRecipe>();
            objects.Get<UI_Tooltip_Builds>().buildMaterialsList = UnderMany<UI_BuildMaterial>(objects.Get<UI_Tooltip_Builds>().gameObject, 4);
            objects.Get<UI_Tooltip_Builds>().synergyBuildsIcons = UnderMany<Image>(objects.Get<UI_Tooltip_Builds>().gameObject, 4);
            objects.Get<UI_Tooltip_BuildsMaterials>().buildMaterialsList = UnderMany<UI_BuildMaterial>(objects.Get<UI_Tooltip_BuildsMaterials>().gameObject, 4);
            objects.Get<UI_BuildsMaterialsExtraManager>().buildMaterialsList = UnderMany<UI_BuildsMaterialExtra>(objects.Get<UI_BuildsMaterialsExtraManager>().gameObject, 4);
            var gardenInventory = player.GetComponent<PlayerGardenInventory>();
            // Sized to MaxBuilds, so every build index from 0 to 255 has a built counter.
            gardenInventory.buildsNumberBuilt = new int[MaxBuilds];
            // The player can place builds up to 6 units away.
            gardenInventory.distanceToPlace = 6;
            var researchMenu = objects.Get<ResearchManager>();
            // Every index starts unlocked as 1, and the loop then sets 0 for each build that a
            // research slot offers. With the one slot made here, only the celestial view starts
            // locked.
            researchMenu.recipesUnlocked = Enumerable.Repeat(1, MaxBuilds).ToArray();
            foreach (GardenItemInfo locked in Research.craftRecipesList.SelectMany(slot => slot.recipesInfo)) researchMenu.recipesUnlocked[locked.buildIndex] = 0;
            researchMenu.menuGO = PlayerPanel(researchMenu, "ResearchMenu", false);
            // Two slot UIs are made, each named by its index and each given two bare RectTransform
            // children of its own.
            researchMenu.recipeSlotsArray = Enumerable.Range(0, 2).Select(i =>
            {
                var slot = Nested<UI_ResearchRecipe>(researchMenu.menuGO, "ResearchSlot" + i, 0);
                Under<RectTransform>(slot.gameObject);
                Under<RectTransform>(slot.gameObject);
                return slot;
            }).ToArray();
            // These two hang under the manager's own object, not under menuGO, one and two groups
            // down.
            researchMenu.researchPacksParent = Nested<RectTransform>(researchMenu.gameObject, "ResearchPacks", 1);
            researchMenu.creditsNeededText = Nested<TMPro.TextMeshProUGUI>(researchMenu.gameObject, "ResearchCredits", 2);
            researchMenu.researchMaterialNeededs = UnderMany<UI_ResearchMaterialNeeded>(researchMenu.gameObject, 4);
            // Only the start button is kept in a field. The cancel button is wired and not stored.
            researchMenu.craftItemButton = UiButton(researchMenu.menuGO, "ResearchStart", researchMenu.StartResearch);
            UiButton(researchMenu.menuGO, "ResearchCancel", researchMenu.CancelCraftingItem);

            var craft = objects.Get<CraftManager>();
            craft.craftRecipePrefab = UiPrefab<UI_CraftRecipe>();
            craft.itemMaterialPrefab = UiPrefab<UI_ItemMaterial>();
            // One counter per item index, sized by GameContent.ItemCount, so every item has a
            // craft count.
            craft.craftedTimesList = new int[GameContent.ItemCount];
            craft.menuGO = PlayerPanel(craft, "CraftMenu", false);
            // Both transforms are direct children of the menu. The quantity, start and infinite
            // buttons go under the second one, and cancel goes under the third.
            craft.craftMenuTrans2 = Nested<RectTransform>(craft.menuGO, "CraftMenuTrans2", 0);
            craft.craftMenuTrans3 = Nested<RectTransform>(craft.menuGO, "CraftMenuTrans3", 0);
            // Lambdas pass +1 and -1, so the two buttons share AddQuantityToCraft.
            craft.quantityMoreButton = UiButton(craft.craftMenuTrans2.gameObject, "CraftMore", () => craft.AddQuantityToCraft(1));
            craft.quantityLessButton = UiButton(craft.craftMenuTrans2.gameObject, "CraftLess", () => craft.AddQuantityToCraft(-1));
            // The start button's object also gets an Image, and that Image is what craftButtonBG
            // keeps.
            craft.craftButtonBG = UiButton(craft.craftMenuTrans2.gameObject, "CraftStart", craft.StartCraftingItem_Custom).gameObject.AddComponent<Image>();
            craft.infiniteButtonGO = UiButton(craft.craftMenuTrans2.gameObject, "CraftInfinite", craft.StartCraftingItem_Infinite).gameObject;
            UiButton(craft.craftMenuTrans3.gameObject, "CraftCancel", craft.CancelCraftingItem);

            var chests = objects.Get<UI_ChestManager>();
            chests.invSlotChest = UiPrefab<UI_InvSlotChest>();
            chests.menuGO = PlayerPanel(chests, "ChestMenu", false);
            UiButton(chests.menuGO, "ChestTakeAll", chests.Action_TakeAll);
            UiButton(chests.menuGO, "ChestDepositAll", chests.Action_DepositAll);
            UiButton(chests.menuGO, "ChestQuickStack", chests.Action_QuickStack);
            var split = objects.Get<UI_SplittingMenu>();
            split.menuGO = PlayerPanel(split, "SplitMenu", false);
            // Every change of the slider's value goes to AdjustQuantity.
            split.slider = Under<Slider>(split.menuGO);
            split.slider.onValueChanged.AddListener(split.AdjustQuantity);
            UiButton(split.menuGO, "SplitAccept", split.Action_Accept);

            var materials = objects.Get<BuildsMaterialManager>();
            materials.materialsList = BuildMaterials;
            // The Basic category holds the same array as materialsList, so both show Wood and
            // Stone.
            materials.materialCategories = new[] { new BuildsMaterialManager.MaterialCategory { categoryName = "Basic", buildsMaterialsList = BuildMaterials } };
            // Icons come from Wood's textures after the first, so three textures give two icons.
            // Each sprite spans the whole 1x1 texture with its pivot at the corner.
            materials.paintIconsList = BuildMaterials[0].materialsTextureList.Skip(1).Select(t => Sprite.Create(t, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
            materials.buildsCategoryPrefab = UiPrefab<UI_BuildsMaterialCategory>();
            materials.buildsMaterialPrefab = UiPrefab<UI_BuildsMaterial>();
            materials.buildsColorPrefab = UiPrefab<UI_BuildsColor>();
        }
    }
}

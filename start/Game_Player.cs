/*
 * Sets up the player for a scene. SetupPlayer links the first-person controller, camera and
 * interaction manager, builds the HUD, inventory, status, pause and mode-choice UI, and calls the
 * helpers that fill in items, block tools, the tree and loot. Shared assets such as the UI
 * prefabs, the crystal shard and the soil block live in static fields and are made on first use
 * through ??= or a null check, so later setups reuse them. The helpers that extend shared game
 * content return early once done; PlayerItems and PlayerTree run every time but only write
 * constant values. Items are looked up in GameContent.Items by the id constants declared at the
 * top.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using TelviVel.FirstPersonController;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>Player area: movement and camera, interaction, breaking resources, inventory and status.</summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Indices into GameContent.Items; both partial files also index the same table with
        /// literal numbers.
        /// </summary>
        public const int Axe = 26, Berry = 27, SoilBag = 28, BlockTurner = 29, Hammer = 30, MaterialBrush = 31, PaintBrush = 32, Sponge = 33, JumpPotion = 34, DroolScroll = 35, BeachCompass = 36, ClickerGlove = 53;
        /// <summary>
        /// Prefabs built on the first setup and kept for the rest of the run; each is filled with
        /// ??= where it is used, so a second SetupPlayer hands the managers the same instances.
        /// </summary>
        static KeyTip keyTip;
        static UI_Tool toolCard;
        static UI_InvSlot invSlot;
        static UI_ItemPopup itemPopup;
        static UI_ChatlogPopup chatlogPopup;
        static StatusTimer statusTimer;
        static CanvasDamage creditsText;
        static CrystalShard crystalShard;
        /// <summary>
        /// Set only by PlayerBlockTools; a non-null value makes that method return before it adds
        /// its listeners again.
        /// </summary>
        static Block soilBlock;

        /// <summary>
        /// Builds a UI prefab holding a RectTransform and a T, wires its children and returns the T
        /// component.
        /// </summary>
        static T PlayerUiPrefab<T>(string name) where T : Component
        {
            var go = Content.Prefab(name, typeof(RectTransform), typeof(T));
            Wiring.WireTree(go);
            return go.GetComponent<T>();
        }

        static CrystalShard CrystalShardPrefab()
        {
            var shard = Content.Prefab("CrystalShard", typeof(SphereCollider), typeof(Rigidbody), typeof(CrystalShard)).GetComponent<CrystalShard>();
            // The shard keeps its own collider reference, and as a trigger the sphere reports
            // overlaps instead of blocking bodies.
            shard.sphereCollider = shard.GetComponent<SphereCollider>();
            shard.sphereCollider.isTrigger = true;
            Wiring.WireTree(shard.gameObject);
            return shard;
        }

        /// <summary>An axe (tool 0, two more damage a hit), a berry (stamina, and faster walking for 3 s), a potion (a second jump for 30 s),
        /// a scroll that calls a drool meteorite, a compass to the second biome, and the clicker glove that the hold-click mode gives (faster held clicks).</summary>
        static void PlayerItems()
        {
            // Every assignment below writes a constant, so calling this again on a later
            // SetupPlayer writes the same values.
            ItemInfo axe = GameContent.Items[Axe], berry = GameContent.Items[Berry], potion = GameContent.Items[JumpPotion], scroll = GameContent.Items[DroolScroll], compass = GameContent.Items[BeachCompass], glove = GameContent.Items[ClickerGlove];
            (axe.itemName, axe.itemType, axe.isTool, axe.toolIndex, axe.efficiency, axe.canEquip) = ("Axe", ItemInfo.ItemType.Tool, true, 0, 2, true);
            (berry.itemName, berry.itemType, berry.canEat, berry.foodStamina, berry.effectID, berry.power, berry.duration) = ("Berry", ItemInfo.ItemType.Consumable, true, 10, 8, 0.5f, 3);
            (potion.itemName, potion.itemType, potion.isPotion, potion.canEat, potion.effectID, potion.power, potion.duration) = ("Jump Potion", ItemInfo.ItemType.Potion, true, true, 14, 1, 30);
            (scroll.itemName, scroll.itemType, scroll.canRightClick, compass.itemName, compass.itemType, compass.canRightClick) = ("Drool Scroll", ItemInfo.ItemType.Consumable, true, "Beach Compass", ItemInfo.ItemType.Tool, true);
            (glove.itemName, glove.itemType, glove.artifactIndex, glove.artifactEfficiency, glove.onlyCanCraftOnce) = ("Clicker Glove", ItemInfo.ItemType.Artifact, 1, 0.3f, true);
        }

        /// <summary>What the player makes at the workbench besides planks and bricks: the tools, rod and bait, the lamp, the staffs, the potion,
        /// the scroll and compass, the glove, the wake-up bell that leads to the ending, and the four items that buy the next biome.</summary>
        static void PlayerRecipes()
        {
            Build_Craft bench = Workbench;
            // The axe already in the list means the recipes were added; without this check each
            // call would append the whole set again and the bench would list duplicates.
            if (bench.craftRecipesList.Contains(GameContent.Items[Axe])) return;
            (int id, int seconds, int wood, int stone)[] recipes = { (Axe, 2, 3, 2), (Hammer, 2, 3, 2), (MaterialBrush, 2, 2, 1), (PaintBrush, 2, 2, 1), (Sponge, 2, 1, 1), (SoilBag, 1, 0, 2),
                (BlockTurner, 1, 2, 0), (262, 2, 4, 0), (263, 1, 1, 0), (265, 3, 2, 4), (Creatures.Wand, 3, 4, 4), (Creatures.BombStaff, 3, 4, 8), (Creatures.SummonStaff, 3, 4, 8),
                (Creatures.SeedStaff, 3, 8, 4), (Creatures.TeleportStaff, 3, 6, 6), (Creatures.BeetleStaff, 3, 6, 6), (JumpPotion, 2, 2, 0), (DroolScroll, 2, 2, 2), (BeachCompass, 2, 4, 4),
                (ClickerGlove, 3, 5, 5), (299, 10, 30, 30), (230, 2, 3, 3), (231, 2, 3, 3), (232, 2, 3, 3), (233, 2, 3, 3) };
            // Existing recipes stay first and these follow in the order of the table.
            bench.craftRecipesList = bench.craftRecipesList.Concat(recipes.Select(r =>
            {
                ItemInfo item = GameContent.Items[r.id];
                item.secondsToCraft = r.seconds;
                // Only non-zero costs become materials: the axe (3 wood, 2 stone) needs 3 of item
                // 1 and 2 of item 2, the soil bag (0 wood, 2 stone) lists item 2 alone, and the
                // block turner (2 wood, 0 stone) lists item 1 alone.
                item.itemMaterialList = new[] { (1, r.wood), (2, r.stone) }.Where(m => m.Item2 > 0).Select(m => new ItemInfo.ItemMaterial { itemInfo = GameContent.Items[m.Item1], quantityNeeded = m.Item2 }).ToArray();
                return item;
            })).ToArray();
        }

        /// <summary>Island blocks answer the look ray; a soil bag (hand tool 5) turns a block into the other material of
        /// its type and a block turner (hand tool 6) turns it by 45 degrees, one item a use, chosen on the hotbar; the items' events. Made once.</summary>
        static Block PlayerBlockTools()
        {
            // Later calls get the same soil block back, so the listeners below are added only
            // once.
            if (soilBlock != null) return soilBlock;
            Block grass = Content.BiomeBlocks[0];
            // The Interactable and the particle system are put on the grass before it is cloned,
            // so the soil copy made next carries both.
            var use = grass.gameObject.AddComponent<Interactable>();
            (use.interactHint, use.keyInteract, use.keyInteract2) = ("", "", "");
            grass.particlesChangeBlockMat = Content.Prefab("Particle_ChangeBlockMat", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            Block soil = Object.Instantiate(grass, grass.transform.parent);
            soil.name = "Block_Soil";
            // One new material serves both the renderer and the block's mat field.
            soil.GetComponent<MeshRenderer>().sharedMaterial = soil.mat = new Material((Shader)null) { name = "Soil" };
            soil.soilMaterials = new[] { new Block.SoilMaterial { itemInfo = GameContent.Items[2] } };
            // Island 0 gets one block type with materials 0 and 1, which match the blocksList
            // order SetupPlayer sets: grass first, then this soil block.
            GameContent.Archipelago.islands[0].biomeInfo.blockTypes = new[] { new BiomeInfo.BlockType { blockTypeIndex = 0, blockMaterials = new[] { 0, 1 } } };
            // The builds' hand tools: a hammer dismantles (0), brushes change material (1) and colour (2), a sponge removes colour (3).
            var handTools = new[] { (Hammer, "Hammer", 0), (MaterialBrush, "Material Brush", 1), (PaintBrush, "Paint Brush", 2), (Sponge, "Sponge", 3), (SoilBag, "Soil Bag", 5), (BlockTurner, "Block Turner", 6) };
            // Each pass has its own id, name and tool, so every hotbar listener calls
            // SetupHandTool or ResetHandTool with its own tool number, for example 5 for the soil
            // bag.
            foreach ((int id, string name, int tool) in handTools)
            {
                ItemInfo item = GameContent.Items[id];
                (item.name, item.itemName, item.itemType, item.canEquip) = (name, name, ItemInfo.ItemType.Tool, true);
                item.onHotbarSelectEvent.AddListener(() => item.SetupHandTool(tool));
                item.onHotbarDeselectEvent.AddListener(() => item.ResetHandTool(tool));
            }
            // Each brush is paired with a method bound to that same brush: the material brush's
            // right-click opens the material menu, the paint brush's the colours menu.
            foreach ((ItemInfo brush, UnityEngine.Events.UnityAction menu) in new (ItemInfo, UnityEngine.Events.UnityAction)[] { (GameContent.Items[MaterialBrush], GameContent.Items[MaterialBrush].OpenMaterialMenu), (GameContent.Items[PaintBrush], GameContent.Items[PaintBrush].OpenColorsMenu) })
            {
                brush.canRightClick = true;
                brush.onRightClickEvent.AddListener(menu);
            }
            ItemInfo scroll = GameContent.Items[DroolScroll], compass = GameContent.Items[BeachCompass], glove = GameContent.Items[ClickerGlove];
            // PlayerItems sets canRightClick on the scroll and compass; here they get the action.
            // The compass passes biome index 1, which MakeSecondBiome gives the Beach.
            scroll.onRightClickEvent.AddListener(scroll.Scroll_Drool);
            compass.onRightClickEvent.AddListener(() => compass.MoveToBiomeRandomPos(1));
            // The glove's artifact is activated when the glove is picked up.
            glove.onPickupEvent.AddListener(glove.ActivateArtifact);
            // The backpack and build icons, which the inventory and build menu keys need, come out with the first pickup.
            foreach (ItemInfo item in GameContent.Items) item.onPickupEvent.AddListener(() => InvAlertNewItem.instance.ToggleBackpack(true));
            return soilBlock = soil;
        }

        /// <summary>The chest that breaks into stone and the sea barrel that breaks into some of what the player holds.</summary>
        static void PlayerLoot()
        {
            IsleParentGenerator isle = GameContent.IsleParent;
            // A chest already set on the generator means this ran before.
            if (isle.tresureChest != null) return;
            var chest = Content.Prefab("TresureChest", typeof(BoxCollider), typeof(PropConfig), typeof(Interactable), typeof(TresureChest)).GetComponent<TresureChest>();
            chest.propName = "Chest";
            var stone = new TresureChest.ItemDrop { itemInfo = GameContent.Items[2] };
            // One group for the Meadow biome: health 10 and a drop of two stones, since the
            // quantity range is 2 to 2.
            chest.biomeGroups = new[] { new TresureChest.GroupBiome { biomeName = "Meadow", health = 10, itemPool = new[] { new TresureChest.ItemDropGroup { quantityToSpawn = new Vector2(2, 2), itemPool = new[] { stone } } } } };
            isle.tresureChest = chest.GetComponent<PropConfig>();
            // The range of chest spawn times, from 60 to 180.
            isle.minMaxTimeToSpawnChest = new Vector2(60, 180);
            isle.tresureChest.checkNearPropsLayer = GameContent.NearPropsLayer;
            var barrel = Content.Prefab("BarrelInSea", typeof(SphereCollider), typeof(Interactable), typeof(BarrelInSea)).GetComponent<BarrelInSea>();
            isle.partGenerator.seaBarrelGO = barrel.gameObject;
            // Both props go on the Interact layer, which is in the mask SetupPlayer gives the
            // interaction manager, and interacting with either calls its own method: DamageChest
            // for the chest, BreakJar for the barrel.
            foreach ((Component loot, UnityEngine.Events.UnityAction hit) in new (Component, UnityEngine.Events.UnityAction)[] { (chest, chest.DamageChest), (barrel, barrel.BreakJar) })
            {
                loot.gameObject.layer = LayerMask.NameToLayer("Interact");
                var use = loot.GetComponent<Interactable>();
                (use.interactHint, use.keyInteract, use.keyInteract2) = ("Break", "Click", "");
                use.onInteractEvent.AddListener(hit);
                Wiring.WireTree(loot.gameObject);
            }
        }

        static UI_Tool ToolCard()
        {
            var tool = Content.Prefab("ToolCard", typeof(RectTransform), typeof(UI_HotbarSlot), typeof(UI_Tool)).GetComponent<UI_Tool>();
            // The hotbar slot and the tool card hold references to each other.
            tool.hotbarSlot = tool.GetComponent<UI_HotbarSlot>();
            tool.hotbarSlot.UITool = tool;
            Wiring.WireTree(tool.gameObject);
            return tool;
        }

        /// <summary>The island's tree is chopped and drops two of its wood.</summary>
        static void PlayerTree()
        {
            // Flattens the spawnable props of the grass block and takes the first one named Tree;
            // First throws if none exists.
            TakeOutResource tree = Content.BiomeBlocks[0].propToSpawn.SelectMany(prop => prop.itemPrefabs).First(prop => prop.propName == "Tree");
            tree.GetComponent<Interactable>().interactHint = "Chop";
            // Both ends of the range are 2, so a chop drops two.
            tree.itemPoolGroups[0].quantityToSpawn = new Vector2(2, 2);
            // Drops land on the ground, where the player's reach picks them up.
            int coin = LayerMask.NameToLayer("Coin");
            // The shared item prefab moves to the Coin layer with a solid sphere of radius 0.2, so
            // drops rest on the ground; ignoring Coin against Coin keeps drops from pushing each
            // other, and Coin against Player lets the player walk through them.
            GameContent.ItemPrefab.gameObject.layer = coin;
            GameContent.ItemPrefab.GetComponent<SphereCollider>().isTrigger = false;
            GameContent.ItemPrefab.GetComponent<SphereCollider>().radius = 0.2f;
            Physics.IgnoreLayerCollision(coin, coin);
            Physics.IgnoreLayerCollision(coin, LayerMask.NameToLayer("Player"));
        }

        /// <summary>
        /// Makes an empty RectTransform child, keeping its local values under the parent; menus
        /// pass active as false so they start hidden.
        /// </summary>
        static GameObject PlayerPanel(Component parent, string name, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        static partial void SetupPlayer(List<GameObject> objects, GameObject player)
        {
            var controller = player.GetComponent<FirstPersonController>();
            // The controller, garden and camera controller share one CharacterController centred a
            // unit above the player's origin, and the camera is found among the children even when
            // it is inactive.
            controller.characterController = player.GetComponent<CharacterController>();
            controller.characterController.center = new Vector3(0, 1, 0);
            player.GetComponent<PlayerGarden>().characterController = controller.characterController;
            var cameraControl = controller.cameraTransform.GetComponent<CameraController>();
            cameraControl.cam = cameraControl.GetComponentInChildren<Camera>(true);
            cameraControl.bodyTransform = player.transform;
            cameraControl.cameraRoot = cameraControl.transform;
            PlayerTree();
            PlayerLoot();
            var interact = objects.Get<InteractManager>();
            // Parented to the camera with its local values kept, so the manager turns with the
            // view; it sees up to 5 units on these five layers, with narrower masks for builder
            // glasses and island blocks.
            interact.transform.SetParent(cameraControl.cam.transform, false);
            interact.distanceToSee = 5;
            interact.interactableLayer = LayerMask.GetMask("Interact", "Build", "BuildPart", "Enemy", "Solid");
            interact.interactableLayer_BuilderGlasses = LayerMask.GetMask("Build", "BuildPart");
            interact.interactableLayer_IslandBlocks = LayerMask.GetMask("Solid");
            interact.keyTipPrefab = keyTip ??= PlayerUiPrefab<KeyTip>("KeyTip");
            interact.keyTipsParent = Under<VerticalLayoutGroup>(interact.gameObject).transform;
            // One key entry per input action plus ClickMouseWheel, each with a sprite built from a
            // new 1×1 texture.
            interact.keyImageList = player.GetComponent<CharacterInput>().actionsList.Select(a => a.actionName).Append("ClickMouseWheel")
                .Select(name => new InteractManager.KeyInfo { keyInteractionName = name, keyIcon = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) }).ToArray();
            // The HUD (credits, hotbar, task) on the game canvas that the hide-UI key turns off.
            var hud = Wiring.SpawnOne("GameCanvas", typeof(Canvas));
            (objects.Get<NoUIMode>().canvasToToggle, objects.Get<NoUIMode>().gameCanvasGO) = (hud.GetComponent<Canvas>(), hud);
            var garden = player.GetComponent<PlayerGarden>();
            garden.creditsGroupGO = PlayerPanel(hud.transform, "Credits");
            garden.cellsText = Under<TextMeshProUGUI>(garden.creditsGroupGO);
            garden.cellsText.name = "cellsText";
            objects.Get<TasksManager>().taskText = Under<TextMeshProUGUI>(hud);
            objects.Get<TasksManager>().taskText.name = "taskText";
            garden.canvasDamage = creditsText ??= PlayerUiPrefab<CanvasDamage>("CanvasDamage");
            garden.crystalShard = crystalShard ??= CrystalShardPrefab();
            var inventory = objects.Get<InventoryManager>();
            // Starts at -1, below tool 0, the axe's index.
            inventory.toolIndex = -1;
            PlayerItems();
            // Grass is block 0 and soil block 1, the order used by the block type set in
            // PlayerBlockTools.
            objects.Get<ArchipelagoManager>().blocksList = new[] { Content.BiomeBlocks[0], PlayerBlockTools() };
            inventory.hotbarGO = PlayerPanel(hud.transform, "Hotbar");
            inventory.hotbarHorizontalGroup = Under<HorizontalLayoutGroup>(inventory.hotbarGO);
            var tools = objects.Get<ToolsManager>();
            tools.toolsParent = inventory.hotbarHorizontalGroup.transform;
            tools.toolPrefab = toolCard ??= ToolCard();
            inventory.invSlotPrefab = invSlot ??= PlayerUiPrefab<UI_InvSlot>("InvSlot");
            inventory.itemPopupPrefab = itemPopup ??= PlayerUiPrefab<UI_ItemPopup>("ItemPopup");
            inventory.chatlogPopupPrefab = chatlogPopup ??= PlayerUiPrefab<UI_ChatlogPopup>("ChatlogPopup");
            var categories = Under<HorizontalLayoutGroup>(inventory.gameObject).gameObject;
            // One category per ItemType name, with catIndex set to that name's position in
            // Enum.GetNames, which orders names by their values.
            inventory.invCategoryChangeList = System.Enum.GetNames(typeof(ItemInfo.ItemType)).Select((type, i) =>
            {
                var category = Under<UI_InvCategoryChange>(categories);
                (category.gameObject.name, category.catIndex) = ("Category " + type, i);
                return category;
            }).ToArray();
            inventory.selectedItemDescText = Under<TextMeshProUGUI>(Under<VerticalLayoutGroup>(inventory.gameObject).gameObject);
            // The selected item's panel, its description with the Eat and Equip buttons: shown when an item is selected, hidden when none is.
            var tooltip = objects.Get<UI_Tooltip_Item>();
            tooltip.selectedItemDescText = Under<TextMeshProUGUI>(tooltip.gameObject);
            // The tooltip's text object is the selected-item panel; starting inactive, it also
            // hides the Equip and Eat buttons made under it.
            inventory.selectedItemGO = tooltip.selectedItemDescText.gameObject;
            inventory.selectedItemGO.name = "SelectedItem";
            inventory.selectedItemGO.SetActive(false);
            inventory.actionButton_Equip = UiButton(inventory.selectedItemGO, "Equip", inventory.ActionButton_Equip).gameObject;
            inventory.actionButton_Eat = UiButton(inventory.selectedItemGO, "Eat", inventory.ActionButton_Eat).gameObject;
            var status = objects.Get<StatusManager>();
            status.statusTimerPrefab = statusTimer ??= PlayerUiPrefab<StatusTimer>("StatusTimer");
            // statusIndex is set to each status's position in statusList.
            for (int i = 0; i < status.statusList.Length; i++) status.statusList[i].statusIndex = i;
            var pause = objects.Get<PauseUI>();
            pause.replaceKeyGroup = PlayerPanel(pause, "ReplaceKeyGroup", false);
            // Each input action gets a setting whose save key is Key_ plus its name, for example
            // Key_Interact, with its default and saved values both taken from the action's key as
            // an int; its button passes i, the action's position, to TryChangeKey.
            pause.keyBindingsInSettings = player.GetComponent<CharacterInput>().actionsList.Select((action, i) => new PauseUI.KeyBindingSetting
            {
                keyTittleName = action.actionName, keySaveName = "Key_" + action.actionName, defaultKeyValueIndex = (int)action.actionKey, save_keyValueIndex = (int)action.actionKey,
                keyText = Under<TextMeshProUGUI>(UiButton(pause.gameObject, "Key " + action.actionName, () => pause.TryChangeKey(i)).gameObject)
            }).ToArray();
            var modeChoice = objects.Get<HoldClickModeAtStart>();
            // Both mode groups start hidden, each holding an on button and an off button.
            modeChoice.groupClickGO = PlayerPanel(modeChoice, "GroupClickMode", false);
            UiButton(modeChoice.groupClickGO, "HoldClickOn", modeChoice.ToggleHoldClick_On);
            UiButton(modeChoice.groupClickGO, "HoldClickOff", modeChoice.ToggleHoldClick_Off);
            modeChoice.groupChillGO = PlayerPanel(modeChoice, "GroupChillMode", false);
            UiButton(modeChoice.groupChillGO, "ChillOn", modeChoice.ToggleChill_On);
            UiButton(modeChoice.groupChillGO, "ChillOff", modeChoice.ToggleChill_Off);
        }
    }
}

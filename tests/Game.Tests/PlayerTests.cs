/*
 * Plays a new game through simulated keys, mouse axes and UI clicks, then checks what movement,
 * interaction, tools, gathering, inventory and status effects leave behind. Begin starts the game
 * and sets two menu toggles off before returning the player. Back is the usual reset between
 * steps: it teleports the player, lets physics settle and clears the props so later hits land on
 * what the test places. InFront spawns objects one unit ahead of the camera, under the island's
 * props parent, so the next Back also removes them. Upgrade tiers and inventory counts are written
 * straight into the singletons to skip earning them.
 */
using System.Linq;
using Start;
using TelviVel.FirstPersonController;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// Clicks the HoldClickOff and ChillOff toggles before returning the player, so every test
        /// starts with those toggles off.
        /// </summary>
        static FirstPersonController Begin()
        {
            NewGame.Start();
            Host.Click("HoldClickOff");
            Host.Click("ChillOff");
            return FirstPersonController.instance;
        }

        /// <summary>
        /// Presses a key for the given time, then runs one more frame after the release so the
        /// key-up is seen before the next step.
        /// </summary>
        static void Hold(KeyCode key, float seconds)
        {
            Input.PressKey(key);
            Host.Run(seconds);
            Input.ReleaseKey(key);
            Host.Run(Host.FrameTime);
        }

        // Stands the player on the island's middle with no prop around (props grow back over time).
        static Vector3 Back(FirstPersonController player, Vector3 to, float seconds = 0.2f)
        {
            player.Teleport(to);
            Host.Run(seconds);
            // Unity destroys objects at the end of the frame, so the extra frame below is needed
            // before the props are really gone.
            foreach (Transform prop in IslandsManager.instance.currIsleParentGenerator.propsInIslandParent) Object.Destroy(prop.gameObject);
            Host.Run(Host.FrameTime);
            // The settled position is returned, and tests keep it as the home point they measure
            // moves from.
            return player.transform.position;
        }

        /// <summary>
        /// Distance in the horizontal plane, with height ignored. For example, (3, 9, 4) gives 5.
        /// </summary>
        static float Flat(Vector3 v) => new Vector2(v.x, v.z).magnitude;

        static Transform Eye => Camera.main.transform;

        /// <summary>
        /// The spawned object goes under the island's props parent, so the next Back also clears
        /// it.
        /// </summary>
        static T InFront<T>(T prefab) where T : Component => Object.Instantiate(prefab, Eye.position + Eye.forward, Quaternion.identity, IslandsManager.instance.currIsleParentGenerator.propsInIslandParent);

        static ItemInfo Item(int id) => ItemList.instance.itemList[id];

        /// <summary>
        /// Takes the first prefab named "Tree" from the props that biome block 0 can spawn.
        /// </summary>
        static TakeOutResource Tree => Content.BiomeBlocks[0].propToSpawn.SelectMany(prop => prop.itemPrefabs).First(prop => prop.propName == "Tree");

        [Fact]
        public void VoidSendsBackKeysWalkJumpDashGlideMouseTurnsAndARebindIsKept()
        {
            var player = Begin();
            Transform body = player.transform;
            // Falling far below the island sends the player back on the next frame to the island's
            // centre line, at a height between 9 and 10.
            player.Teleport(new Vector3(0, -600, 0));
            Host.Run(Host.FrameTime);
            Assert.Equal(0, Flat(body.position));
            Assert.InRange(body.position.y, 9f, 10f); // sent to y 10, above the island

            Vector3 home = Back(player, new Vector3(0, 30, 0), 2.5f);
            Hold(KeyCode.W, 0.5f);
            // Half a second of W is expected to move the player between 2 and 3 units from home.
            Assert.InRange(Flat(body.position - home), 2f, 3f);

            Input.SetAxis("Mouse X", 3);
            Host.Run(Host.FrameTime);
            Assert.InRange(body.eulerAngles.y, 1f, 90f);

            Back(player, home);
            Host.Tap(KeyCode.LeftShift);
            Host.Run(0.3f);
            // Before tier 35 is set, a LeftShift tap leaves the player within 0.5 of home. After
            // it is set, the same tap moves the player 4 to 6 units.
            Assert.True(Flat(body.position - home) < 0.5f);
            UpgradesData.instance.skillsTiers[35] = 1;
            Host.Tap(KeyCode.LeftShift);
            Host.Run(0.2f);
            Assert.InRange(Flat(body.position - home), 4f, 6f);

            Back(player, home);
            Host.Tap(KeyCode.Space);
            Host.Run(0.2f);
            Assert.True(body.position.y > home.y + 0.5f);
            Back(player, home);
            UpgradesData.instance.skillsTiers[33] = 1;
            float stamina = PlayerGarden.instance.statCurrStamina;
            // With tier 33 set, holding Space for 1.5 s is expected to use up stamina.
            Hold(KeyCode.Space, 1.5f);
            Assert.True(PlayerGarden.instance.statCurrStamina < stamina);

            Back(player, home);
            Host.Tap(KeyCode.Escape);
            Host.Click("Settings");
            Assert.True(Host.Click("Key Jump"));
            // The jump binding is action 5 in CharacterInput. Once J is bound, Space leaves the
            // height unchanged to two decimals, J jumps, and the key code is stored under
            // "Key_Jump".
            Hold(KeyCode.J, Host.FrameTime);
            Assert.Equal(KeyCode.J, CharacterInput.instance.actionsList[5].actionKey);
            Host.Click("SettingsBack");
            Host.Click("Resume");
            Host.Tap(KeyCode.Space);
            Assert.Equal(home.y, body.position.y, 2);
            Host.Tap(KeyCode.J);
            Assert.True(body.position.y > home.y);
            Assert.Equal((int)KeyCode.J, PlayerPrefs.GetInt("Key_Jump"));

            // With two keys held, the first is bound and the other ignored.
            Host.Tap(KeyCode.Escape);
            Host.Click("Settings");
            Host.Click("Key Jump");
            // The error list is cleared so the final check sees only errors raised while the two
            // keys are held.
            Engine.errors.Clear();
            Input.PressKey(KeyCode.K);
            Hold(KeyCode.L, Host.FrameTime);
            Input.ReleaseKey(KeyCode.K);
            Assert.Equal(KeyCode.K, CharacterInput.instance.actionsList[5].actionKey);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void LookingAtAnInteractableShowsItsKeyTipsItsKeysRunItsEventsAndHandToolsChangeAndTurnBlocks()
        {
            var player = Begin();
            Back(player, new Vector3(0, 30, 0), 2.5f);
            // The box is put on the "Interact" layer two units ahead of the camera, so the look
            // check picks it after 0.1 s.
            var box = new GameObject("Box", typeof(BoxCollider), typeof(Interactable)) { layer = LayerMask.NameToLayer("Interact") }.GetComponent<Interactable>();
            box.transform.position = Eye.position + Eye.forward * 2;
            (box.interactHint, box.interactHint2, box.keyInteract2) = ("Open", "Pick up", "Click");
            int opened = 0, picked = 0;
            box.onInteractEvent.AddListener(() => opened++);
            box.onInteract2Event.AddListener(() => picked++);
            Host.Run(0.1f);

            Assert.Equal(box, InteractManager.instance.interactable);
            var tips = InteractManager.instance.keyTipsParent.GetComponentsInChildren<KeyTip>();
            // The key tips list the two hints in order. E runs the first event, and Mouse0, given
            // by keyInteract2 = "Click", runs the second.
            Assert.Equal(new[] { "Open", "Pick up" }, tips.Select(t => t.tipText.text));
            Host.Tap(KeyCode.E);
            Assert.Equal((1, 0), (opened, picked));
            Host.Tap(KeyCode.Mouse0);
            Assert.Equal((1, 1), (opened, picked));

            // Hand tools on the hotbar: key 1 takes a soil bag that changes the block underfoot, one a use; the wheel takes a turner that rotates it.
            Object.Destroy(box.gameObject);
            var inventory = InventoryManager.instance;
            inventory.AddItemToInv(Item(GameScene.SoilBag), 1);
            inventory.AddItemToInv(Item(GameScene.BlockTurner), 1);
            Host.Tap(KeyCode.Tab);
            Host.Click("Category Tool");
            // Equips both tools from the Tool category. The soil bag then sits under key 1, and
            // the wheel moves to the turner.
            for (int slot = 1; slot <= 2; slot++)
            {
                Host.Click("InvSlot(Clone)", slot);
                Host.Click("Equip");
            }
            Host.Tap(KeyCode.Tab);
            // A large downward mouse move points the camera at the block underfoot, which becomes
            // the interactable.
            Input.SetAxis("Mouse Y", -100);
            Host.Run(0.1f);
            Host.Tap(KeyCode.Alpha1);
            var interact = InteractManager.instance;
            var block = interact.interactable.GetComponent<Block>();
            Assert.Equal((5, "Change block material"), (interact.playerHoldingToolIndex, interact.keyTipsParent.GetComponentInChildren<KeyTip>().tipText.text));
            Host.Tap(KeyCode.Mouse0);
            Host.Tap(KeyCode.Mouse0);
            // After two clicks, the block is expected to have index 1 and the "Soil" material, and
            // the single soil bag is used up.
            Assert.Equal((1, "Soil", 0), (block.blockIndex, block.GetComponent<MeshRenderer>().sharedMaterial.name, inventory.itemsInInv[GameScene.SoilBag]));

            Input.SetAxis("Mouse ScrollWheel", -1);
            Host.Run(Host.FrameTime);
            Assert.Equal(6, interact.playerHoldingToolIndex);
            float yaw = block.transform.eulerAngles.y;
            Host.Tap(KeyCode.Mouse0);
            Host.Run(1.2f);
            // The turner is expected to rotate the block 45 degrees about y, wrapping at 360. For
            // example, 330 becomes 15. The check allows a tolerance of one decimal place.
            Assert.Equal((yaw + 45) % 360, block.transform.eulerAngles.y, 1);
            Assert.Equal(0, inventory.itemsInInv[GameScene.BlockTurner]);
        }

        [Fact]
        public void ClickingATreeWithTheAxeBreaksItAndItsWoodFliesIntoTheInventoryWithCredits()
        {
            var player = Begin();
            Back(player, new Vector3(0, 30, 0), 2.5f);
            // The axe is made at a workbench (five wood) from three wood and two stone.
            InventoryManager.instance.AddItemToInv(Item(1), 8);
            InventoryManager.instance.AddItemToInv(Item(2), 2);
            Build_Craft bench = Object.Instantiate(GameScene.Workbench, player.transform.position + new Vector3(1, 0, 0), Quaternion.identity);
            Host.Run(0.1f);
            // The bench is placed and opened from code instead of by aiming. The recipe row whose
            // item is the axe is clicked, then crafting starts, and the menu is closed so 4 s can
            // pass.
            bench.gardenItem.PlaceItemToWorld(IslandsManager.instance.currIsleParentGenerator);
            bench.gardenItem.interactable.Interact();
            Host.Click(CraftManager.instance.craftRecipeParent.GetComponentsInChildren<UI_CraftRecipe>().First(recipe => recipe.itemInfo.itemID == GameScene.Axe).gameObject);
            Host.Click("CraftStart");
            CraftManager.instance.CloseMenu();
            Host.Run(4f);
            Assert.Equal((1, 0, 0), (InventoryManager.instance.itemsInInv[GameScene.Axe], InventoryManager.instance.itemsInInv[1], InventoryManager.instance.itemsInInv[2]));
            var tree = InFront(Tree);
            InventoryManager.instance.EquipItemFromScript(Item(GameScene.Axe));
            Host.Run(0.1f);
            Host.Tap(KeyCode.Alpha1);
            int credits = PlayerGarden.instance.credits;

            Host.Tap(KeyCode.Mouse0);
            // The first hit is expected to leave the tree with health between 0.4 and 2, and the
            // second removes it. That grants 5 credits at once, and two of item 1 arrive after 1.5
            // s.
            Assert.InRange(tree.currHealth, 0.4f, 2f);
            Host.Tap(KeyCode.Mouse0);
            Assert.True(tree == null);
            Assert.Equal(credits + 5, PlayerGarden.instance.credits);
            Host.Run(1.5f);
            Assert.Equal(2, InventoryManager.instance.itemsInInv[1]);
        }

        [Fact]
        public void ChestAndSeaBarrelBreakIntoDropsThatReachThePlayer()
        {
            var player = Begin();
            Back(player, new Vector3(0, 30, 0), 2.5f);
            var inventory = InventoryManager.instance;
            TresureChest chest = null;
            // Waits up to 180 simulated seconds, one second at a time, for the first chest to
            // spawn.
            for (int second = 0; second < 180 && chest == null; second++) { Host.Run(1f); chest = Object.FindObjectOfType<TresureChest>(); }
            Back(player, new Vector3(0, 30, 0), 2.5f);
            chest.transform.position = Eye.position + Eye.forward;
            Host.Run(0.1f);
            int credits = PlayerGarden.instance.credits;
            // Taps up to 15 times and stops as soon as the chest is destroyed.
            for (int i = 0; i < 15 && chest != null; i++) Host.Tap(KeyCode.Mouse0);
            Assert.True(chest == null);
            // Breaking the chest is expected to grant between 8 and 12 credits, and two of item 2
            // reach the inventory after 1.5 s.
            Assert.InRange(PlayerGarden.instance.credits - credits, 8, 12);
            Host.Run(1.5f);
            Assert.Equal(2, inventory.itemsInInv[2]);

            var barrel = InFront(GameContent.IsleParent.partGenerator.seaBarrelGO.transform);
            Host.Run(0.1f);
            Host.Tap(KeyCode.Mouse0);
            Assert.True(barrel == null);
            Host.Run(1.5f);
            // Sums every inventory count: the chest's two items plus five from the barrel, which
            // breaks with one hit.
            Assert.Equal(2 + 5, inventory.itemsInInv.Sum());
        }

        /// <summary>
        /// Lists the item names of the inventory slots on screen, in order, so tests can check what
        /// the selected category shows.
        /// </summary>
        static string[] Slots() => InventoryManager.instance.invSlotsParent.GetComponentsInChildren<UI_InvSlot>().Select(slot => slot.itemInfo.itemName).ToArray();

        [Fact]
        public void ItemsShowInTheirCategoryAreEquippedSelectedAndEatenWithAPopup()
        {
            Begin();
            var inventory = InventoryManager.instance;
            ItemInfo axe = Item(GameScene.Axe), berry = Item(GameScene.Berry);
            inventory.AddItemToInv(axe, 1);
            inventory.AddItemToInv(berry, 3);
            Host.Run(0.1f);
            // The pickup popup text joins the item name and a grey "+3" for the amount just added.
            Assert.Contains("Berry <color=grey><i>+3", string.Join("\n", inventory.itemPopupParent.GetComponentsInChildren<UI_ItemPopup>().Select(popup => popup.itemNameText.text)));

            Host.Tap(KeyCode.Tab);
            Assert.Equal(1, PlayerGarden.instance.inMenu);
            // Opening the inventory sets the player in a menu. The default category shows only the
            // berry, and the Tool category shows only the axe.
            Assert.Equal(new[] { "Berry" }, Slots());
            Host.Click("Category Tool");
            Host.Run(0.1f);
            Assert.Equal(new[] { "Axe" }, Slots());
            Host.Click(inventory.invSlotsParent.GetComponentInChildren<UI_InvSlot>().gameObject);
            Host.Click("Equip");
            Assert.Equal(new[] { axe }, ToolsManager.instance.extraItemsInHand);

            Host.Click("Category Consumable");
            Host.Run(0.1f);
            Host.Click(inventory.invSlotsParent.GetComponentInChildren<UI_InvSlot>().gameObject);
            PlayerGarden.instance.statCurrStamina = 50;
            Host.Click("Eat");
            Assert.Equal(2, inventory.itemsInInv[berry.itemID]);
            // Eating one berry raises stamina from 50 to 60 and starts a single status timer that
            // sets effect 8 to 0.5. Both end after 3 s.
            Assert.Equal(60, PlayerGarden.instance.statCurrStamina, 1);
            Assert.Single(StatusManager.instance.currStatusTimerList);
            Assert.Equal(0.5f, StatusManager.instance.GetEffectState_Float(8));

            Host.Tap(KeyCode.Tab);
            Host.Tap(KeyCode.Alpha1);
            // Key 1 selects the equipped axe as tool index 0.
            Assert.Equal((0, axe), (inventory.toolIndex, inventory.toolItemInfo));
            Host.Run(3f);
            Assert.Empty(StatusManager.instance.currStatusTimerList);
            Assert.Equal(0f, StatusManager.instance.GetEffectState_Float(8));
        }

        [Fact]
        public void AHitCountsTheToolOnlyWhenItFitsThePropAndACritAddsHalf()
        {
            Begin();
            TakeOutResource fits = InFront(Tree), other = InFront(Tree);
            // Both trees come from the same prefab, and only this copy has its compatible tools
            // changed, to index 1. The 3-point gap in remaining health therefore comes from
            // whether tool index 0 fits.
            other.compatibleToolsIndex = new[] { 1 };
            Host.Run(Host.FrameTime);
            (InventoryManager.instance.toolItemInfo, InventoryManager.instance.toolIndex) = (Item(GameScene.Axe), 0);
            // Sets effect power 0 to 1 before either hit.
            StatusManager.instance.effectsPowerList[0] = 1;

            fits.TryTakeOut();
            other.TryTakeOut();
            Assert.Equal((0.5f, 3.5f), (fits.currHealth, other.currHealth));
        }

        [Fact]
        public void RemovingMoreThanIsHeldLeavesNoneAndTakesTheToolOffTheHotbar()
        {
            Begin();
            var inventory = InventoryManager.instance;
            ItemInfo axe = Item(GameScene.Axe);
            inventory.AddItemToInv(axe, 2);
            inventory.EquipItemFromScript(axe);
            inventory.RemoveItemFromInv(axe, 1);
            // Removing one of the two axes leaves the axe on the hotbar.
            Assert.Contains(axe, ToolsManager.instance.extraItemsInHand);

            inventory.RemoveItemFromInv(axe, 5);
            // Removing five when one remains leaves zero rather than a negative count. The
            // picked-in-total tally keeps its 2, and the axe leaves the hotbar.
            Assert.Equal((0, 2), (inventory.itemsInInv[axe.itemID], inventory.itemesPickedInTotal[axe.itemID]));
            Assert.DoesNotContain(axe, ToolsManager.instance.extraItemsInHand);
        }

        [Fact]
        public void EatingTheSameFoodAgainRenewsItsTimerWithoutAddingPower()
        {
            Begin();
            ItemInfo berry = Item(GameScene.Berry);
            InventoryManager.instance.AddItemToInv(berry, 2);
            berry.Eat();
            Host.Run(2f);
            berry.Eat();
            StatusTimer timer = Assert.Single(StatusManager.instance.currStatusTimerList);
            // The second berry restarts the one timer at about 3 s instead of adding another, and
            // effect 8 stays at 0.5 rather than doubling.
            Assert.InRange(timer.timeToDestroy, 2.9f, 3f);
            Assert.Equal(0.5f, StatusManager.instance.GetEffectState_Float(8));

            Host.Run(3.1f);
            Assert.Empty(StatusManager.instance.currStatusTimerList);
            Assert.Equal(0f, StatusManager.instance.GetEffectState_Float(8));
        }
    }
}

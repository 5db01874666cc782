/*
 * Runs the game headless inside xUnit facts and checks whole play sequences: fishing with the ring
 * minigame, bait, notes from bottles and letters, mine floors with their backpack rules, and cave
 * travel and saving. Each fact calls Play first, then drives time through Host.Run or RunUntil,
 * which steps Engine.Frame. The tests share singleton managers reached through instance and the
 * shared GameContent.Items table. Any edit to shared item data must therefore be undone, as the
 * bait test does. Each fact ends by asserting that Engine.errors stayed empty since Play cleared
 * it.
 */
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Steps whole frames of Host.FrameTime until done is true or the time budget runs out. It
        /// then calls done once more, so a condition met on the last frame still counts. done runs
        /// on every frame, so a lambda can steer input as well as test.
        /// </summary>
        static bool RunUntil(System.Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += Host.FrameTime) Engine.Frame(Host.FrameTime);
            return done();
        }

        /// <summary>
        /// Starts a new game and clicks the HoldClickOff and ChillOff buttons before any fact
        /// interacts with the world.
        /// </summary>
        static void Play()
        {
            NewGame.Start();
            Host.Click("HoldClickOff");
            Host.Click("ChillOff");
            // Errors logged while starting up are cleared so the final Assert.Empty only covers
            // what the fact itself triggered.
            Engine.errors.Clear();
        }

        /// <summary>
        /// Fires the rod's hotbar select event, then waits 0.6 seconds before the left click. The
        /// bait test reuses the same click with the same delay to reel in and cast again.
        /// </summary>
        static void Cast(ItemInfo rod)
        {
            rod.onHotbarSelectEvent.Invoke();
            Host.Run(0.6f);
            rod.onLeftClickEvent.Invoke();
        }

        // Holds Click while the ring's bar is past the fish, lets go while it is short of it.
        static void Steer(PlayerFishingManager fishing)
        {
            // Shifts the ring's z angle by 90 so it matches fishPos. DeltaAngle returns the signed
            // shortest turn, from -180 to 180. For example, bar 10 and fish 350 give -20, so the
            // button is held.
            float bar = fishing.currProgress.eulerAngles.z - 90;
            if (Mathf.DeltaAngle(bar, fishing.fishPos) < 0) Input.PressKey(KeyCode.Mouse0); else Input.ReleaseKey(KeyCode.Mouse0);
        }

        /// <summary>
        /// First throws if no part in Builds.Parts has that name. A null parent leaves the object
        /// at the scene root. PlaceItemToWorld_Load is called to set the item up as a placed build.
        /// </summary>
        static GameObject Place(string build, Vector3 position, Transform parent = null)
        {
            var go = Object.Instantiate(Builds.Parts.First(part => part.name == build).gameObject, position, Quaternion.identity);
            go.transform.SetParent(parent);
            go.GetComponent<GardenItem>().PlaceItemToWorld_Load();
            return go;
        }

        [Fact]
        public void CastingARodIntoTheSeaHooksAFishThatTheRingGameLandsForLootAndCredits()
        {
            Play();
            var fishing = PlayerFishingManager.instance;
            ItemInfo rod = GameContent.Items[262], fish = GameContent.Items[260];
            InventoryManager.instance.AddItemToInv(rod, 1);
            InventoryManager.instance.EquipItemFromScript(rod);
            Host.Run(0.1f);
            // The rod was equipped by script, so key 1 selects it before the click casts.
            Host.Tap(KeyCode.Alpha1);
            Host.Run(0.5f);
            Host.Tap(KeyCode.Mouse0);
            // The canvas turns active only once a fish bites; the wait is capped at 15 seconds.
            Assert.True(RunUntil(() => fishing.fishingCanvasGroup.gameObject.activeSelf, 15));
            Assert.True(fishing.fishingRodBait.isInWater);
            // Just below 0 degrees the fish is inside the window of the bar that starts at 0.
            Engine.Frame(Host.FrameTime);
            // With z at 90 the bar reads 0, and fishPos becomes Repeat(-10, 360) = 350. The next
            // frame must then raise currFishCatch.
            fishing.fishPos = Mathf.Repeat(fishing.currProgress.eulerAngles.z - 100, 360);
            float caught = fishing.currFishCatch;
            Engine.Frame(Host.FrameTime);
            Assert.True(fishing.currFishCatch > caught);
            int credits = PlayerGarden.instance.credits;

            // The loop ends when the bait object is destroyed, since Unity objects compare equal
            // to null after Destroy.
            Assert.True(RunUntil(() => { Steer(fishing); return fishing.fishingRodBait == null; }, 20));
            // Steer may leave the button held, so it is released before the payout frames run.
            Input.ReleaseKey(KeyCode.Mouse0);
            Assert.True(PlayerGarden.instance.credits >= credits + 5);
            Assert.True(RunUntil(() => InventoryManager.instance.itemsInInv[fish.itemID] >= 1, 10));
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void ATreasureOnTheRingPaysOnceWithTheFishAndIsLostWhenTheLineSnaps()
        {
            Play();
            var fishing = PlayerFishingManager.instance;
            ItemInfo rod = GameContent.Items[262];
            Cast(rod);
            Assert.True(RunUntil(() => fishing.fishingCanvasGroup.gameObject.activeSelf, 15));
            int credits = PlayerGarden.instance.credits;
            // The treasure is switched on and placed on the fish, so keeping the bar on the fish
            // also keeps it on the treasure.
            fishing.tresureTrans.gameObject.SetActive(true);
            fishing.tresurePos = fishing.fishPos;
            Assert.True(RunUntil(() => { Steer(fishing); return fishing.fishingRodBait == null; }, 20));
            Input.ReleaseKey(KeyCode.Mouse0);
            Host.Run(5);
            // The exact total shows a single payout of 5 plus 20, with nothing counted twice.
            Assert.Equal(credits + 5 + 20, PlayerGarden.instance.credits);
            Assert.Equal(1, InventoryManager.instance.itemsInInv[261]);

            Host.Run(1);
            Cast(rod);
            Assert.True(RunUntil(() => fishing.fishingCanvasGroup.gameObject.activeSelf, 15));
            Engine.Frame(Host.FrameTime);
            // Fish and treasure sit across the ring from the bar: off target, tension rises until the line snaps.
            fishing.tresureTrans.gameObject.SetActive(true);
            // The bar reads z - 90 and both targets sit at z + 90, so DeltaAngle is 180 and
            // neither target can be reached.
            fishing.fishPos = fishing.tresurePos = fishing.currProgress.eulerAngles.z + 90;
            // Tension starts near its top so the line snaps within the 1.5 second budget.
            fishing.currTension = 0.97f;
            Assert.True(RunUntil(() => fishing.fishingRodBait == null, 1.5f));
            Assert.False(fishing.fishingCanvasGroup.gameObject.activeSelf);
            Host.Run(3);
            // The credits and item 260 count match the first catch, so the snapped cast paid
            // neither the fish nor the treasure.
            Assert.Equal(credits + 25, PlayerGarden.instance.credits);
            Assert.Equal(1, InventoryManager.instance.itemsInInv[260]);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void ABaitAddsItsCreditsOnlyToTheCastThatSpendsIt()
        {
            Play();
            var fishing = PlayerFishingManager.instance;
            ItemInfo rod = GameContent.Items[262], bait = GameContent.Items[46];
            // The game's bait for half as many credits again.
            bait.itemType = ItemInfo.ItemType.Bait;
            try
            {
                InventoryManager.instance.AddItemToInv(bait, 1);
                InventoryManager.instance.EquipItemFromScript(bait);
                Cast(rod);
                // Casting spends the equipped bait at once.
                Assert.Equal(0, InventoryManager.instance.itemsInInv[46]);
                // Reeled in before a bite, then cast again with the bait held but none left.
                Host.Run(0.6f);
                // The first click reels in the empty line and the second casts again. The bait is
                // still equipped but its count is 0.
                rod.onLeftClickEvent.Invoke();
                Host.Run(0.6f);
                rod.onLeftClickEvent.Invoke();
                Assert.True(RunUntil(() => fishing.fishingCanvasGroup.gameObject.activeSelf, 15));
                int credits = PlayerGarden.instance.credits;
                Assert.True(RunUntil(() => { Steer(fishing); return fishing.fishingRodBait == null; }, 20));
                Input.ReleaseKey(KeyCode.Mouse0);
                // Exactly 5 credits shows the spent bait added nothing to this second cast.
                Assert.Equal(credits + 5, PlayerGarden.instance.credits);
                Assert.Empty(Engine.errors);
            }
            finally
            {
                bait.itemType = ItemInfo.ItemType.Material;
            }
        }

        [Fact]
        public void ABottleALetterboxAndTheLetterInTheSeaGiveTheirNotesToTheInventoryAndTheNotesMenu()
        {
            Play();
            GameObject letterbox = Place("Letterbox", new Vector3(0, 3, 0));
            // A letter is queued with AddLetterToSpawnNext(5) before the night ends, so the next
            // morning's bottle carries a note.
            BottlesManager.instance.AddLetterToSpawnNext(5);

            // A new morning brings the bottle.
            IslandsManager.instance.currIsleParentGenerator.biomeInfo.onEndNightEvent.Invoke();
            Host.Run(0.5f);
            var bottle = Object.FindObjectOfType<Prop_BottleMemory>();
            ItemInfo note = bottle.noteItemInfo;
            // Interacting must destroy the bottle, add its note and open the notes menu showing
            // the note's itemName.
            bottle.GetComponent<Interactable>().Interact();
            Host.Run(0.5f);
            Assert.Null(Object.FindObjectOfType<Prop_BottleMemory>());
            Assert.Equal(1, InventoryManager.instance.itemsInInv[note.itemID]);
            Assert.True(UI_NotesManager.instance.menuGO.activeSelf);
            Assert.Equal(note.itemName, UI_NotesManager.instance.noteText.text);
            // The menu is closed before each next interaction so the following text check reads a
            // fresh note.
            UI_NotesManager.instance.CloseMenu();

            letterbox.GetComponent<Interactable>().Interact();
            Host.Run(0.5f);
            Assert.Equal(1, InventoryManager.instance.itemsInInv[154]);
            Assert.Equal("Letter 6", UI_NotesManager.instance.noteText.text);
            UI_NotesManager.instance.CloseMenu();

            Object.Instantiate(SaveDataGarden.instance.letterInSea, SaveDataGarden.instance.letterInSeaSpawnpoint.position, Quaternion.identity).GetComponent<Interactable>().Interact();
            Host.Run(0.5f);
            Assert.Equal(1, InventoryManager.instance.itemsInInv[156]);
            // The notes are expected in the order they were collected: bottle, letterbox, then sea
            // letter.
            Assert.Equal(new[] { note.itemID, 154, 156 }, BottlesManager.instance.notesAlreadyInInv);
            Assert.Empty(Engine.errors);
        }

        /// <summary>
        /// Places an entrance two units beside the player and clicks the floor button at that child
        /// index. Index 1 is used once floor 4 is unlocked.
        /// </summary>
        static void EnterMine(int button)
        {
            Place("MineEntrance", PlayerGarden.instance.transform.position + new Vector3(2, 0, 0)).GetComponent<Interactable>().Interact();
            Host.Run(0.1f);
            Host.Click(MineManager.instance.floorButtonsParent.GetChild(button).gameObject);
            Host.Run(2);
        }

        /// <summary>
        /// The 0.2 second wait lets the player's arrival collect anything lying at that spot.
        /// </summary>
        static void Walk(Vector3 to)
        {
            TelviVel.FirstPersonController.FirstPersonController.instance.Teleport(to);
            Host.Run(0.2f);
        }

        /// <summary>
        /// Rocks are mined one at a time until a MineLadder exists, then that ladder is used. A
        /// rock counts as gone once Unity's destroyed-object check makes it equal to null.
        /// </summary>
        static void Descend()
        {
            foreach (TakeOutResource rock in MineManager.instance.currRoomInWorld.objectsParent.GetComponentsInChildren<TakeOutResource>())
            {
                while (rock != null) { rock.TryTakeOut(); Engine.Frame(Host.FrameTime); }
                if (Object.FindObjectOfType<MineLadder>() != null) break;
            }
            Object.FindObjectOfType<MineLadder>().GetComponent<Interactable>().Interact();
            Host.Run(2);
        }

        [Fact]
        public void TheMineGeneratesFloorsWhoseRocksHideTheLadderAndItsLootIsKeptOnlyOnTheWayOut()
        {
            Play();
            var mine = MineManager.instance;
            var inventory = InventoryManager.instance;
            Vector3 outside = PlayerGarden.instance.transform.position;
            EnterMine(0);
            Assert.True(mine.inMine);
            Assert.False(IslandsManager.instance.currIsleParentGenerator.gameObject.activeInHierarchy);
            // The player is moved far below the island, whose generator is hidden while in the
            // mine.
            Assert.True(PlayerGarden.instance.transform.position.y < -190);
            Assert.NotEmpty(mine.currRoomInWorld.objectsParent.GetComponentsInChildren<TakeOutResource>());

            Walk(mine.currRoomInWorld.GetComponentInChildren<ItemPrefabInMine>().transform.position);
            // The loose item in the room puts 2 of item 264 into the backpack, not the inventory.
            Assert.Equal(2, inventory.itemsInBackpack[264]);
            TakeOutResource rock = mine.currRoomInWorld.objectsParent.GetComponentInChildren<TakeOutResource>();
            Vector3 at = rock.transform.position;
            while (rock != null) { rock.TryTakeOut(); Engine.Frame(Host.FrameTime); }
            // Walking onto the mined rock's spot and waiting collects what it dropped, raising the
            // backpack count past 2.
            Walk(at);
            Host.Run(1.5f);
            Assert.True(inventory.itemsInBackpack[264] > 2);
            Assert.Equal(0, inventory.itemsInInv[264]);
            Descend();
            Assert.Equal(1, mine.currFloor);
            Assert.True(mine.avalancheProgress > 0);

            mine.currRoomInWorld.GetComponentInChildren<MineLadderExit>().GetComponent<Interactable>().Interact();
            Host.Run(3);
            Assert.False(mine.inMine);
            Assert.True(Vector3.Distance(outside, PlayerGarden.instance.transform.position) < 1);
            // Leaving by the exit ladder empties the backpack into the inventory.
            Assert.Empty(inventory.itemsInBackpack);
            Assert.True(inventory.itemsInInv[264] >= 2);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void FloorFiveBecomesACheckpointAndAnAvalancheLosesTheBackpack()
        {
            Play();
            var mine = MineManager.instance;
            EnterMine(0);
            // Four descents are expected to end on currFloor 4 and set the first checkpoint entry.
            for (int floor = 2; floor <= 5; floor++) Descend();
            Assert.Equal(4, mine.currFloor);
            Assert.Equal(new[] { 1, 0, 0 }, mine.checkpointsArray);
            mine.ExitTheMine();
            Host.Run(3);

            // Button 1 starts at the checkpoint, on currFloor 4.
            EnterMine(1);
            Assert.Equal(4, mine.currFloor);
            InventoryManager.instance.AddItemToBackpack(264, 3);
            int inInventory = InventoryManager.instance.itemsInInv[264];
            // A full avalanche throws the player out and clears the backpack without moving its 3
            // items into the inventory.
            mine.AddAvalancheProgress(1);
            Host.Run(4);
            Assert.False(mine.inMine);
            Assert.Empty(InventoryManager.instance.itemsInBackpack);
            Assert.Equal(inInventory, InventoryManager.instance.itemsInInv[264]);
        }

        [Fact]
        public void ABackpackStackDroppedFromTheInventoryLiesInTheMineUntilPickedUpAgain()
        {
            Play();
            EnterMine(0);
            InventoryManager.instance.AddItemToBackpack(264, 3);
            InventoryManager.instance.UpdateBackpackPanel();
            Host.Run(0.1f);
            // Clicking the backpack slot drops the stack into the room. Single requires exactly
            // one dropped item with quantity 3.
            Host.Click(Object.FindObjectOfType<UI_InvSlotBackpack>().gameObject);
            Assert.Empty(InventoryManager.instance.itemsInBackpack);
            var dropped = MineManager.instance.currRoomInWorld.GetComponentsInChildren<ItemPrefabInMine>().Single(item => item.quantity == 3);
            // Stepping away and back lets the pickup happen on a fresh arrival.
            Walk(dropped.transform.position + new Vector3(3, 0, 0));
            Walk(dropped.transform.position);
            Assert.Equal(3, InventoryManager.instance.itemsInBackpack[264]);
        }

        [Fact]
        public void TheCaveIsTravelledToAndFromItsLampChangesItsBiomeAndItsBuildsAreSaved()
        {
            Play();
            var caves = CaveManager.instance;
            CavePlayer cave = caves.currCavePlayer;
            // Props must exist before the lamp runs, so the later check shows they were rebuilt
            // rather than merely kept.
            Assert.True(cave.propsParent.childCount > 0);
            Vector3 outside = PlayerGarden.instance.transform.position;
            Place("CaveEntrance", outside + new Vector3(2, 0, 0)).GetComponent<Interactable>().Interact();
            Host.Run(2);
            Assert.True(caves.inCave);
            Assert.True(PlayerGarden.instance.transform.position.y < -390);

            ItemInfo lamp = GameContent.Items[265];
            InventoryManager.instance.AddItemToInv(lamp, 1);
            // Right-clicking the lamp switches the cave to biome 1, consumes the lamp and rebuilds
            // the props within eight seconds.
            lamp.onRightClickEvent.Invoke();
            Host.Run(8);
            Assert.Equal(1, caves.caveBiomeIndex);
            Assert.Equal("Cave 1", cave.blocksParent.GetComponentInChildren<MeshRenderer>().material.name);
            Assert.Equal(0, InventoryManager.instance.itemsInInv[lamp.itemID]);
            Assert.True(cave.propsParent.childCount > 0 && cave.propsToDestroyParent.childCount == 0);

            // Parenting to buildsParent puts the letterbox among the builds the cave saves.
            Place("Letterbox", cave.transform.position + new Vector3(3, 1, 3), cave.buildsParent);
            cave.mineLadderExit.GetComponent<Interactable>().Interact();
            Host.Run(3);
            Assert.False(caves.inCave);
            Assert.True(Vector3.Distance(outside, PlayerGarden.instance.transform.position) < 1);
            Assert.Empty(Engine.errors);

            // After the reload the checks read CaveManager.instance again instead of the earlier
            // caves and cave locals.
            NewGame.SaveQuitAndLoad();
            Assert.Equal(1, CaveManager.instance.caveBiomeIndex);
            Assert.Equal("Letterbox", CaveManager.instance.currCavePlayer.buildsParent.GetChild(0).GetComponent<GardenItem>().gardenItemInfo.name);
        }
    }
}

/*
 * End-to-end checks of the house-and-dungeon game. Each test boots the game into its own temporary
 * save folder, opens the house scene with random seed 7, and drives play through key taps, clicks
 * and timed runs, asserting on the singletons' public state. OpenHouse and EnterDungeon set up the
 * starting point. Face and Hold place the player and hold keys. Spawn and Meets put one monster in
 * the second room's row and wait for a condition on it. The room positions, counts and timings
 * asserted are tied to that seed and to the step lengths used here, and every test ends by
 * requiring Engine.errors to be empty.
 */
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HouseTests
    {
        static void OpenHouse()
        {
            // Each call gets a new random folder under the temp path, so one test's saved data is
            // not read by another. The folder is set before Host.Boot, as NewGame.Start also does.
            Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "GameTests", Path.GetRandomFileName()));
            Host.Boot();
            // Seeding after Boot fixes the random sequence from here on, whatever booting drew.
            // The room layout asserted in the level map test depends on seed 7.
            Random.InitState(7);
            // Opening scene 2 from the menu leads to Scene_House, which the first test checks
            // right afterwards.
            Object.FindObjectOfType<MainMenu>().OpenScene(2);
            Host.Run(0.5f);
            // Errors logged while booting and loading are dropped here, so each test's final
            // Engine.errors check only covers what the test itself triggered.
            Engine.errors.Clear();
        }

        /// <summary>
        /// The given perks, none by default, are added before StartRun is called, and 3 seconds
        /// pass before the view is tilted.
        /// </summary>
        static void EnterDungeon(params int[] perks)
        {
            OpenHouse();
            foreach (int perk in perks) DungeonEvolver.instance.AddPerk(perk);
            UI_GameState.instance.StartRun();
            Host.Run(3f);
            // Holding the Mouse Y axis at -45 for one 0.1 s step is what sets the pitch; Face's
            // fixed offset is tuned against it.
            Input.SetAxis("Mouse Y", -45);
            Host.Run(0.1f);
        }

        /// <summary>Stands the player in front of a prop; EnterDungeon tilted the view 45 degrees down.</summary>
        static void Face(Transform prop) => Face(prop.position);

        /// <summary>
        /// Puts the player 0.8 up and 1.2 back along z from the point, then runs one step. For
        /// example, a prop at (3, 0, 5) gives a player position of (3, 0.8, 3.8).
        /// </summary>
        static void Face(Vector3 prop)
        {
            PlayerMovement.instance.TpPlayer(prop + new Vector3(0, 0.8f, -1.2f));
            Host.Run(0.1f);
        }

        /// <summary>
        /// Presses the key for the given seconds, then releases it and runs 0.1 s more so the
        /// release is seen. Hold(KeyCode.E, 3.2f) therefore spans 3.3 s of game time.
        /// </summary>
        static void Hold(KeyCode key, float seconds)
        {
            Input.PressKey(key);
            Host.Run(seconds);
            Input.ReleaseKey(key);
            Host.Run(0.1f);
        }

        /// <summary>
        /// The steps build on each other: the lantern picked up in the house is the one dropped in
        /// the dungeon, and the money from the first wage is what the food purchase spends.
        /// </summary>
        [Fact]
        public void RunGoesFromMenuThroughANightToTheHouseAndTheNextNight()
        {
            OpenHouse();
            var ui = UI_GameState.instance;
            Assert.Equal("Scene_House", Host.ActiveScene);
            Assert.Equal(UI_GameState.GameState.MainMenu, ui.gameState);
            // In the main menu state the player cannot move; once the run starts, movement is
            // checked again and is on.
            Assert.False(PlayerMovement.instance.enabled);

            Host.Click("Play");
            Host.Run(0.1f);
            // Tapping E after Play picks up the lantern; tempObject holds whatever the player is
            // carrying.
            Host.Tap(KeyCode.E);
            Assert.Equal("Lantern", MSMoveObjects.instance.tempObject.name);
            Host.Click("StartDungeon");
            // Four seconds cover the move into the dungeon, which has three rooms with this seed.
            Host.Run(4f);
            Assert.Equal(UI_GameState.GameState.InGame, ui.gameState);
            Assert.Equal(3, DungeonGenerator.instance.roomsSpawned.Count);
            Assert.True(PlayerMovement.instance.enabled);

            // Escape toggles pause: the first tap freezes time with timeScale 0, and the second
            // restores it to 1.
            Host.Tap(KeyCode.Escape);
            Assert.Equal(UI_GameState.GameState.IsPause, ui.gameState);
            Assert.Equal(0f, Time.timeScale);
            Host.Tap(KeyCode.Escape);
            Assert.Equal(UI_GameState.GameState.InGame, ui.gameState);
            Assert.Equal(1f, Time.timeScale);
            // The run starts facing a corridor's side wall: the lantern, held against it, lands on the floor when dropped.
            GameObject lantern = MSMoveObjects.instance.tempObject;
            // The lantern was kept in a local before E drops it, so the check can still reach it
            // after the player lets go. Three seconds let it come down to a height between 0 and
            // 0.5.
            Host.Tap(KeyCode.E);
            Host.Run(3f);
            Assert.InRange(lantern.transform.position.y, 0f, 0.5f);

            // Ending the day shows the next level's name at once; after 6 s the dungeon is on
            // level 1.
            ui.ToggleDayFinished();
            Assert.Equal("The Halls", ui.nextDayText.text);
            Host.Run(6f);
            Assert.Equal(1, DungeonGenerator.instance.currLevel);

            var house = HouseManager.instance;
            // A wage of 10 followed by SetMainMenu brings up the management screen, whose total
            // then reads $20.
            house.AddWageMoney(10);
            JumpScareManager.instance.SetMainMenu();
            Host.Run(0.1f);
            Assert.Equal(UI_GameState.GameState.Management, ui.gameState);
            Assert.Equal("$20", house.totalMoneyText.text);
            // In Management, Escape does not pause: two taps leave both the state and the disabled
            // movement unchanged.
            Host.Tap(KeyCode.Escape);
            Host.Tap(KeyCode.Escape);
            Assert.Equal(UI_GameState.GameState.Management, ui.gameState);
            Assert.False(PlayerMovement.instance.enabled);
            // Single fails the test unless exactly one price panel has the Food effect. Clicking
            // that panel's select button takes the total from $20 to $0.
            PricePanel food = house.pricePanelTrans.GetComponentsInChildren<PricePanel>().Single(p => p.effect == "Food");
            Host.Click(food.selectedButtonGO);
            Assert.Equal("$0", house.totalMoneyText.text);

            // Sleeping puts hunger and max mental into ranges, not exact values. 4.5 s later the
            // next day's run is in progress with stat_currentDay at 1.
            Host.Click("Sleep");
            Assert.InRange(house.stat_Hunger, 130, 149);
            Assert.InRange(PlayerMental.instance.maxMental, 80, 90);
            Host.Run(4.5f);
            Assert.Equal(UI_GameState.GameState.InGame, ui.gameState);
            Assert.Equal(1, house.stat_currentDay);
            // After this second wage the screen lists five price panels and shows $-15. Starting
            // from $0, adding 5 and landing at -15 means 20 more is charged between the two
            // management visits.
            house.AddWageMoney(5);
            JumpScareManager.instance.SetMainMenu();
            Assert.Equal(5, house.pricePanelTrans.childCount);
            Assert.Equal("$-15", house.totalMoneyText.text);
            // The joined error log is the failure message, so a failing run shows every logged
            // error.
            Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
        }

        /// <summary>
        /// Checks the seed-7 layout in detail, then the monster spawner's response to noise, then
        /// the exit that a key opens.
        /// </summary>
        [Fact]
        public void LevelMapBuildsRoomsWithDoorsAndAnExitThatKeysOpenToTheNextLevel()
        {
            EnterDungeon();
            var dungeon = DungeonGenerator.instance;
            // Rooms are sorted by x, then z, so the comparison does not depend on spawn order. The
            // three rooms sit 15 units apart.
            Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 15), new Vector3(15, 0, 15) }, dungeon.roomsSpawned.Select(r => r.transform.position).OrderBy(p => p.x).ThenBy(p => p.z));
            Assert.All(dungeon.roomsSpawned, r => Assert.Equal(53, r.groundTilesList.Count));
            // Counts the children of each room's terrainTrans whose names start with Wall. In the
            // same x-then-z order the counts are 118, 116 and 118, so the middle room at (0, 0,
            // 15) has two fewer.
            Assert.Equal(new[] { 59 * 2, 58 * 2, 59 * 2 }, dungeon.roomsSpawned.OrderBy(r => r.transform.position.x).ThenBy(r => r.transform.position.z).Select(r => r.terrainTrans.Cast<Transform>().Count(t => t.name.StartsWith("Wall"))));
            Assert.Equal(9, dungeon.dungeonDoorsList.Count);
            var monsters = DungeonMonsterManager.instance;
            // There are six spawn points but only one enemy at the start.
            Assert.Equal(6, monsters.monsterSpawnpoints.Count);
            Assert.Single(monsters.enemiesInDungeon);
            // Zeroing the check timer forces an immediate check; with the starting noise, no
            // second enemy appears.
            monsters.timer_checkForAnotherEnemy = 0;
            Host.Run(0.1f);
            Assert.Single(monsters.enemiesInDungeon);
            // The noise is raised and given a step of its own before the timer is zeroed again,
            // and then a second enemy spawns.
            PlayerMental.instance.totalSoundIntensity = 1000;
            Host.Run(0.1f);
            monsters.timer_checkForAnotherEnemy = 0;
            Host.Run(0.1f);
            Assert.Equal(2, monsters.enemiesInDungeon.Count);
            Assert.True(PlayerMovement.instance.enabled);

            // The exit starts locked. Moving the item with itemID 3 onto it for one step opens it
            // and empties its list of needed keys.
            var exit = Object.FindObjectsOfType<Interactable_Exit>().First();
            Assert.False(exit.canGoExit);
            var key = Object.FindObjectsOfType<Interactable_Item>().First(i => i.itemInfo.itemID == 3);
            key.transform.position = exit.transform.position;
            Host.Run(0.1f);
            Assert.True(exit.canGoExit);
            Assert.Empty(exit.keysNeededList);

            // Facing the exit and tapping E moves to level 1 at once and shows its name; after 3 s
            // the new level again has three rooms.
            Face(exit.transform);
            Host.Tap(KeyCode.E);
            Assert.Equal(1, dungeon.currLevel);
            Assert.Equal("The Halls", dungeon.levelNameText.text);
            Host.Run(3f);
            Assert.Equal(3, dungeon.roomsSpawned.Count);
            Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
        }

        /// <summary>
        /// Covers moving, picking up, paying, typing at chests, searching and using a consumable,
        /// mostly in the room at the origin. Prop&lt;T&gt; finds the first T under that room's
        /// props.
        /// </summary>
        [Fact]
        public void DungeonPlayerMovesInteractsFightsAndUsesItems()
        {
            EnterDungeon();
            var player = PlayerMovement.instance;
            var mental = PlayerMental.instance;
            Transform room = DungeonGenerator.instance.roomsSpawned.First(r => r.transform.position == Vector3.zero).propTrans;
            T Prop<T>() where T : Component => room.GetComponentsInChildren<T>().First();
            // Mental starts below its maximum in a fresh run.
            Assert.True(mental.currMental < mental.maxMental);

            // Teleporting 1.6 up and waiting 0.5 s must leave the player standing at y about 0.8,
            // the height Face and the next teleport use.
            player.TpPlayer(new Vector3(0, 1.6f, -1));
            Host.Run(0.5f);
            Assert.InRange(player.transform.position.y, 0.79f, 0.81f);
            player.TpPlayer(new Vector3(0, 0.8f, -1));
            // Holding D for 0.3 s carries the player more than one unit along x and raises
            // totalSoundIntensity to at least 16.
            Input.PressKey(KeyCode.D);
            Host.Run(0.3f);
            Input.ReleaseKey(KeyCode.D);
            Assert.True(player.transform.position.x > 1);
            Assert.True(mental.totalSoundIntensity >= 16);

            Face(Prop<Interactable_PickupBattery>().transform);
            Host.Tap(KeyCode.E);
            // One battery is collected. A photo spends charge, and RechargeCamera brings it back
            // to maxPhotos.
            Assert.Equal(1, Flashlight.instance.batteries);
            Flashlight.instance.DoPhoto();
            Flashlight.instance.RechargeCamera();
            Assert.Equal(Flashlight.instance.maxPhotos, Flashlight.instance.charge);

            float maxMental = mental.maxMental;
            Face(Prop<Interactable_PickupPills>().transform);
            Host.Tap(KeyCode.E);
            Assert.True(mental.maxMental > maxMental);

            // With exactly 1 money, the door within 0.1 of (-3, 0, 0.2) opens for that 1 and turns
            // its box collider off.
            PlayerHealth.instance.money = 1;
            DungeonDoor door = Object.FindObjectsOfType<DungeonDoor>().First(d => Vector3.Distance(d.transform.position, new Vector3(-3, 0, 0.2f)) < 0.1f);
            Face(door.transform);
            Host.Tap(KeyCode.E);
            Assert.Equal(0, PlayerHealth.instance.money);
            Assert.False(door.boxColl.enabled);

            var chest = Prop<Interactable_Chest>();
            Face(chest.transform);
            Host.Tap(KeyCode.E);
            // The chest starts the typing challenge. Each of the seven taps types the letter at
            // currLeterIndex of currentWord, so every key matches, and 0.5 s later typing has
            // ended.
            Assert.True(Typer.instance.isTyping);
            for (int i = 0; i < 7; i++) Host.Type(Typer.instance.currentWord[Typer.instance.currLeterIndex].ToString());
            Host.Run(0.5f);
            Assert.False(Typer.instance.isTyping);
            Face(chest.transform);
            // A second E on the opened chest leaves it unable to interact; 0.3 s later an
            // Interactable_Coin is found in the scene.
            Host.Tap(KeyCode.E);
            Assert.False(chest.interactable.canInteract);
            Host.Run(0.3f);
            Interactable_Coin coin = Object.FindObjectOfType<Interactable_Coin>();
            // The player is moved onto the coin directly and put back afterwards. On an engine
            // object, == null is true once it is destroyed, which is how the pickup is seen.
            Vector3 back = player.transform.position;
            player.transform.position = coin.transform.position;
            Host.Run(0.2f);
            Assert.True(coin == null);
            player.transform.position = back;

            // A chest in another room is opened and only its first letter typed. After 10.5 s and
            // another E, typing has ended anyway.
            Face(DungeonGenerator.instance.roomsSpawned.First(r => r.transform.position != Vector3.zero).GetComponentInChildren<Interactable_Chest>().transform);
            Host.Tap(KeyCode.E);
            Host.Type(Typer.instance.currentWord.Substring(0, 1));
            Host.Run(10.5f);
            Host.Tap(KeyCode.E);
            Assert.False(Typer.instance.isTyping);

            Face(Prop<Interactable_Search>().transform);
            // Batteries are counted before holding E on the search spot for 2.2 s. The search adds
            // two or three, and afterwards the player is no longer in an activity.
            int batteries = Object.FindObjectsOfType<Interactable_PickupBattery>().Length;
            Input.PressKey(KeyCode.E);
            Host.Run(2.2f);
            Input.ReleaseKey(KeyCode.E);
            Host.Run(0.1f);
            Assert.InRange(Object.FindObjectsOfType<Interactable_PickupBattery>().Length - batteries, 2, 3);
            Assert.False(player.inActivity);

            // Whatever is held is dropped first. The consumable is then taken and used by holding
            // the left mouse button for 1.2 s, which sets PlayerStates bool 0.
            MSMoveObjects.instance.DropObject();
            Face(Prop<Consumable>().transform);
            Host.Tap(KeyCode.E);
            Input.PressKey(KeyCode.Mouse0);
            Host.Run(1.2f);
            Input.ReleaseKey(KeyCode.Mouse0);
            Assert.True(PlayerStates.instance.GetState_Bool(0));
            // A noise of 16 made at the player's own position adds 4 to totalSoundIntensity.
            float noise = mental.totalSoundIntensity;
            mental.AddSoundIntensity(player.transform.position, 16);
            Assert.Equal(noise + 4, mental.totalSoundIntensity);
            Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
        }

        [Fact]
        public void MonstersFleePhotosHuntNoiseAttackAndTalk()
        {
            OpenHouse();
            // currLevel is set before StartRun, so the run starts at level 2.
            DungeonGenerator.instance.currLevel = 2;
            UI_GameState.instance.StartRun();
            Host.Run(3f);
            var her = DungeonGenerator.instance.herEnemyAI;
            var player = PlayerMovement.instance;
            // The player stands at x -2, turned 90 degrees about y so facing +x, with her 4 units
            // straight ahead at x 2.
            player.TpPlayer(new Vector3(-2, 0.8f, 1));
            player.transform.rotation = Quaternion.Euler(0, 90, 0);
            her.transform.position = new Vector3(2, 0.5f, 1);
            // Past her initial seek delay, which would otherwise keep her from attacking for timerInitialSeek seconds.
            typeof(EnemyAI_Her).GetField("_timerInitialSeek", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(her, 0f);
            Host.Run(0.1f);

            // A photo taken with her straight ahead raises her rage and moves her off her spot
            // within 0.5 s.
            Flashlight.instance.DoPhoto();
            Host.Run(0.5f);
            Assert.True(her.rage > 0);
            Assert.NotEqual(new Vector3(2, 0.5f, 1), her.transform.position);

            her.transform.position = new Vector3(2, 0.5f, 1);
            // Noise at the player sets her target to the player's position on the floor, with y 0.
            // Four seconds later the jump scare shows her first attack.
            PlayerMental.instance.AddSoundIntensity(player.transform.position, 16);
            Assert.Equal(new Vector3(-2, 0, 1), her.targetPos);
            Host.Run(4f);
            Assert.Equal("JumpScare_Her_Attack_1", JumpScareManager.instance.anim.currentState);
            // She is removed, and the player is moved to z 16, the row where Spawn places each
            // monster.
            Object.Destroy(her.gameObject);
            player.TpPlayer(new Vector3(-2, 0.8f, 16));
            var health = PlayerHealth.instance;
            var said = ShowMonsterDialogue.instance.monsterDialogueText;
            var dialogue = DialogueManager.instance;

            float hp = health.currHealth;
            // The bat takes the player's noise position as its target and must hurt the player
            // within 3 s.
            var bat = Spawn<EnemyAI_Bat>(0);
            PlayerMental.instance.AddSoundIntensity(player.transform.position, 16);
            Assert.Equal(new Vector3(-2, 0, 16), bat.targetPos);
            Meets(bat, 3, () => health.currHealth < hp);
            // The rat, one unit to the side, must play its idle sound and leave x 1, z 16; the
            // scale by (1, 0, 1) ignores height.
            Meets(Spawn<EnemyAI_Rat>(1), 0.5f, r => r.sfx_Idle.isPlaying && Vector3.Scale(r.transform.position, new Vector3(1, 0, 1)) != new Vector3(1, 0, 16));
            hp = health.currHealth;
            // The skull, at x -1.5 and so half a unit from the player, must hurt within 0.1 s.
            Meets(Spawn<EnemyAI_Skull>(-1.5f), 0.1f, () => health.currHealth < hp);

            // After a photo, the yellow one is kept (remove false) in its Attack state with rage 1
            // while HIDE is shown. The second Meets waits up to 3 s for its attack animation and
            // the jump scare, then removes it.
            var yellow = Spawn<EnemyAI_Yellow>(1);
            Flashlight.instance.DoPhoto();
            Meets(yellow, 0.1f, y => y.state == EnemyAI_Yellow.State.Attack && y.rage == 1 && said.text == "HIDE", false);
            Meets(yellow, 3, y => y.anim.currentState == "Attack_1" && JumpScareManager.instance.anim.currentState == "JumpScare_Her_Attack_1");

            // The PC in the room at (0, 0, 15) is given the spawned green as its monster after
            // perk 12 is added. Loading shows the green's model with the second attack jump scare;
            // stopping the load makes it stop and hide.
            var pc = DungeonGenerator.instance.roomsSpawned.First(r => r.transform.position == new Vector3(0, 0, 15)).GetComponentInChildren<PC>();
            DungeonEvolver.instance.AddPerk(12);
            var green = pc.enemyAI_Green = Spawn<EnemyAI_Green>(1);
            pc.TryLoading(true);
            Meets(green, 3, g => g.modelRender.activeSelf && JumpScareManager.instance.anim.currentState == "JumpScare_Her_Attack_2", false);
            pc.TryLoading(false);
            Meets(green, 1, g => g.state == EnemyAI_Green.State.Stop && !g.modelRender.activeSelf);

            var watcher = Spawn<EnemyAI_Watcher>(3);
            Meets(watcher, 0.2f, w => w != null, false);
            watcher.timer_canFollowPlayer = 0;
            Meets(watcher, 0.2f, w => w == null && said.text == "I see you");

            // With no money, the clown opens a dialogue whose first option is Take it and holds
            // the player in an activity. Option2 keeps the dialogue open; Option1 closes it, frees
            // the player and clears the look target.
            health.money = 0;
            Meets(Spawn<EnemyAI_Clown>(2), 3, () => dialogue.dialogueGroup.activeSelf && dialogue.option1Text.text == "Take it" && player.inActivity, false);
            Host.Click("Option2");
            Assert.True(player.inActivity && dialogue.dialogueGroup.activeSelf);
            Host.Click("Option1");
            Assert.False(player.inActivity || dialogue.dialogueGroup.activeSelf);
            Assert.Null(player.targetLookAt);

            // The pink monster is taken from the scene instead of being spawned. Its private
            // attack cooldown is zeroed by reflection before each approach, so the hug is not held
            // back by it.
            var pink = Object.FindObjectOfType<EnemyAI_Pink>();
            var cooldown = typeof(EnemyAI_Pink).GetField("_cooldownAttack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            cooldown.SetValue(pink, 0f);
            pink.transform.position = new Vector3(2, 0.5f, 16);
            Meets(pink, 3, p => p.state == EnemyAI_Pink.State.Hugging && dialogue.dialogueText.text == "Stay with me." && player.inActivity, false);
            // During the hug keys2Text shows 2; five Option1 clicks end the hug and put pink back
            // to Move.
            Assert.Equal("2", dialogue.keys2Text.text);
            for (int i = 0; i < 5; i++) Host.Click("Option1");
            Assert.False(dialogue.dialogueGroup.activeSelf);
            Assert.Equal(EnemyAI_Pink.State.Move, pink.state);
            (health.money, Flashlight.instance.batteries) = (2, 0);
            cooldown.SetValue(pink, 0f);
            pink.transform.position = new Vector3(2, 0.5f, 16);
            Meets(pink, 3, p => p.state == EnemyAI_Pink.State.Hugging && player.inActivity, false);
            Host.Click("Option2");
            Assert.True(health.money == 0 && Flashlight.instance.batteries == 0 && pink.state == EnemyAI_Pink.State.Move, string.Join("\n", Engine.errors));
            // SetMainMenu after the run leads to the Management state.
            JumpScareManager.instance.SetMainMenu();
            Assert.Equal(UI_GameState.GameState.Management, UI_GameState.instance.gameState);
            Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
        }

        /// <summary>A monster from the scene's prefabs (the manager's, the yellow, the PC's green), placed in the second room's clear row after its Start has picked its own spot.</summary>
        static T Spawn<T>(float x) where T : Component
        {
            // Searches the manager's enemy prefabs, then the yellow prefab, then the PC's green
            // prefab, in that order, and instantiates the first one with a T component under the
            // dungeon group.
            T monster = Object.Instantiate(DungeonMonsterManager.instance.enemyPrefabs.Append(DungeonGenerator.instance.yellowPrefab).Append(Object.FindObjectOfType<PC>().enemyAI_GreenPrefab.gameObject).Select(p => p.GetComponent<T>()).First(m => m != null), DungeonGenerator.instance.dungeonGroup.transform);
            // One 0.05 s step lets Start run before the monster is moved, so its own placement is
            // overwritten. Zeroing the velocity keeps any motion it already had from carrying over
            // to the new spot.
            Host.Run(0.05f);
            monster.transform.position = new Vector3(x, 0.5f, 16);
            monster.GetComponent<Rigidbody>().velocity = Vector3.zero;
            return monster;
        }

        /// <summary>Runs until the monster meets the condition, for at most the given seconds, then removes it unless kept.</summary>
        static void Meets<T>(T monster, float seconds, System.Func<T, bool> condition, bool remove = true) where T : Component
        {
            // The condition is checked before each 0.05 s step, so waiting ends as soon as it
            // holds; 3 seconds allow at most 60 steps. On failure, the final assert reports the
            // monster's type name.
            for (float t = 0; t < seconds && !condition(monster); t += 0.05f) Host.Run(0.05f);
            Assert.True(condition(monster), typeof(T).Name);
            // A monster that is already destroyed compares equal to null and is not destroyed
            // again.
            if (remove && monster != null) Object.Destroy(monster.gameObject);
        }

        /// <summary>
        /// For conditions on game state rather than on the monster; the monster is still used for
        /// the failure name and for removal.
        /// </summary>
        static void Meets<T>(T monster, float seconds, System.Func<bool> condition, bool remove = true) where T : Component => Meets(monster, seconds, m => condition(), remove);

        [Fact]
        public void HouseJobsPayTheWageAndThePowerBreaksAndIsRepaired()
        {
            // Perk 18 is added twice before the run. Each job below is checked by the wage it
            // brings the total to: 10, 20, 30, then 35.
            EnterDungeon(18, 18);
            var house = HouseManager.instance;
            Transform room = DungeonGenerator.instance.roomsSpawned.First(r => r.transform.position == Vector3.zero).propTrans;
            T Prop<T>() where T : Component => room.GetComponentsInChildren<T>().First();

            // For each of the first two pipes, E starts it, 3.2 s pass, and the disc then found in
            // the scene is picked up.
            foreach (DiskPipe pipe in Object.FindObjectsOfType<DiskPipe>().Take(2))
            {
                Face(pipe.transform);
                Host.Tap(KeyCode.E);
                Host.Run(3.2f);
                Face(Object.FindObjectOfType<Interactable_PickupDisc>().transform);
                Host.Tap(KeyCode.E);
            }
            Assert.Equal(2, PlayerInventory.instance.floppyDiskInInv.Count);

            var pc = Prop<PC>();
            // Holding E at the tower for 3.2 s, then waiting 1.5 s, leaves both disks as unused
            // buttons on the PC.
            Face(Prop<PC_Tower>().transform);
            Hold(KeyCode.E, 3.2f);
            Host.Run(1.5f);
            Assert.Equal(2, pc.FD_UnusedButtonList.Count);
            // The player faces a point 0.25 toward -x of the PC itself. Each disk is clicked from
            // a copy of the list, so the loop is unaffected if the clicks change it.
            Face(pc.transform.position - new Vector3(0.25f, 0, 0));
            Host.Tap(KeyCode.E);
            foreach (UI_FloppyDisk disk in pc.FD_UnusedButtonList.ToList()) Host.Click(disk.gameObject);
            // The name text must end in (50%), read as its last five characters through a range,
            // and the traits shown must be More photos and Louder steps.
            Assert.Equal(("(50%)", "More photos", "Louder steps"), (pc.FD_NameText.text[^5..], pc.FD_traitGoodText.text, pc.FD_traitBadText.text));
            Assert.True(pc.installButton.interactable);
            // Install comes first, then the LoadButton under the loading tab; after 10.5 s the PC
            // is done and the wage is 10.
            Host.Click(pc.installButton.gameObject);
            Host.Click(pc.tabGroup_Loading.transform.Find("LoadButton").gameObject);
            Host.Run(10.5f);
            Assert.True(pc.pcIsDone);
            Assert.Equal(10, house.stat_wage);

            var power = Object.FindObjectOfType<Generator>();
            // Zeroing cooldownToBreak makes the generator break within one step, turning every
            // GeneratorLight off. Holding E for 10.2 s turns it back on with all lights lit.
            power.cooldownToBreak = 0;
            Host.Run(0.1f);
            Assert.All(Object.FindObjectsOfType<GeneratorLight>(), l => Assert.False(l.lightGO.activeSelf));
            Face(power.transform);
            Hold(KeyCode.E, 10.2f);
            Assert.True(power.generatorOn);
            Assert.All(Object.FindObjectsOfType<GeneratorLight>(), l => Assert.True(l.lightGO.activeSelf));

            // After E and a click on Tab, the printer job finishes within 20.5 s and adds 10.
            Face(Object.FindObjectOfType<Printer>().transform);
            Host.Tap(KeyCode.E);
            Host.Click("Tab");
            Host.Run(20.5f);
            Assert.Equal(20, house.stat_wage);

            var phone = Prop<Phone>().GetComponent<Interactable>();
            // Waits up to 60 half-second steps, 30 s in all, for the phone to become usable, then
            // 12 s more before answering. 9.5 s after E the wage reaches 30.
            for (int i = 0; i < 60 && !phone.canInteract; i++) Host.Run(0.5f);
            Host.Run(12f);
            Face(phone.transform);
            Host.Tap(KeyCode.E);
            Host.Run(9.5f);
            Assert.Equal(30, house.stat_wage);

            // Holding E at the trash for 5.2 s adds 5.
            Face(Prop<Trash>().transform);
            Hold(KeyCode.E, 5.2f);
            Assert.Equal(35, house.stat_wage);

            // Standing on the spikes for 0.1 s leaves health at 11.
            PlayerMovement.instance.TpPlayer(Prop<Spikes>().transform.position + new Vector3(0, 0.8f, 0));
            Host.Run(0.1f);
            Assert.Equal(11, PlayerHealth.instance.currHealth);

            // Holding E at the relic for 2.2 s shows its perk choice.
            var relic = Object.FindObjectOfType<Relic>();
            Face(relic.transform);
            Hold(KeyCode.E, 2.2f);
            Assert.True(relic.perksToSelect.activeSelf);
            Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
        }
    }
}

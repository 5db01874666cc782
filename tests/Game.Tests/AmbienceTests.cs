/*
 * Drives whole game sessions through the Host helpers, where Run advances simulated seconds and
 * Click and Tap press named UI controls or keys, and checks how tasks, pausing, photo mode, sleep,
 * achievements, the day cycle, weather, music and the save file respond. Each test begins with
 * NewGame.Start, whose return value is the folder that the save, screenshots and GIFs are written
 * under. Most tests answer the click-mode prompt and then clear Engine.errors, and most end by
 * asserting that nothing was logged in between. Place puts a build into the world next to the
 * player without going through the build menu.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AmbienceTests
    {
        /// <summary>
        /// Instantiates the named build's prefab two units along world z from the player, at the
        /// default rotation. It runs the load-time placement path instead of the placer, then waits
        /// 0.2 s before reading the component, which is null if the build has none.
        /// </summary>
        static T Place<T>(string build) where T : Component
        {
            var go = Object.Instantiate(Builds.Parts.First(p => p.name == build).gameObject, PlayerGarden.instance.transform.position + new Vector3(0, 0, 2), Quaternion.identity);
            go.GetComponent<GardenItem>().PlaceItemToWorld_Load();
            Host.Run(0.2f);
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Closes the first-run prompt with both options off, which also brings inMenu back to -1.
        /// </summary>
        static void AnswerClickModePrompt()
        {
            Host.Click("HoldClickOff");
            Host.Click("ChillOff");
        }

        /// <summary>
        /// While the prompt is up, inMenu stays at 5. HoldClickOn hands over one ClickerGlove but
        /// leaves the prompt open; only ChillOff closes it.
        /// </summary>
        [Fact]
        public void TheFirstRunPromptStartsTheTasksThatAdvanceAsTheyAreDoneAndStatsCount()
        {
            NewGame.Start();
            // Errors logged while the game starts are dropped, so the final check covers only this
            // test's own steps.
            Engine.errors.Clear();
            Assert.Equal(5, PlayerGarden.instance.inMenu);
            Host.Click("HoldClickOn");
            Assert.Equal(1, InventoryManager.instance.itemsInInv[GameScene.ClickerGlove]);
            Host.Click("ChillOff");
            Assert.False(HoldClickModeAtStart.instance.gameObject.activeSelf);
            Assert.Equal(-1, PlayerGarden.instance.inMenu);
            Host.Run(2.5f);
            var tasks = TasksManager.instance;
            Assert.Equal("<wave>Break a tree</wave>", tasks.taskText.text);

            var tree = Object.FindObjectsOfType<TakeOutResource>().First(prop => prop.propName == "Tree");
            // With toolIndex cleared to -1, a single 1000 hit fells the tree, counts
            // statsArray[1], unlocks achievement 9 and marks the task finished at once; moving on
            // to the next task waits for the 4.5 s run.
            InventoryManager.instance.toolIndex = -1;
            tree.TryTakeOut_General(1000f, true);
            Assert.Equal(1, GameStats.instance.statsArray[1]);
            Assert.True(GameStats.instance.achievementsUnlocked[9]);
            Assert.True(tasks.taskFinished);
            Host.Run(4.5f);
            Assert.Equal(1, tasks.taskIndex);
            Assert.Equal("<wave>Place a workbench</wave>", tasks.taskText.text);
            Assert.True(GameStats.instance.timeInIsland > 8f);

            // Placing the workbench finishes the second task, and after the same delay the third
            // one is shown.
            Place<Build_Craft>("Workbench");
            Host.Run(4.5f);
            Assert.Equal("<wave>Equip a tool</wave>", tasks.taskText.text);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void PauseOptionsAndLanguageAreKeptAndQuitGoesToTheMenu()
        {
            string dir = NewGame.Start();
            AnswerClickModePrompt();
            Engine.errors.Clear();
            Host.Run(2.5f);
            var pause = PauseUI.instance;
            // Escape opens the pause menu, stops time and mutes music; the second Escape, after
            // returning to the options panel, undoes all three.
            Host.Tap(KeyCode.Escape);
            Assert.True(pause.pauseGroup.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(MusicManager.instance.sfx_music.mute);
            pause.GoToSettingsPanel();
            // Clicking a category tile puts it in the Selected state.
            Host.Click(pause.settingCategoryChangeList[0].gameObject);
            Assert.Equal(UI_SettingChangeCat.State.Selected, pause.settingCategoryChangeList[0].slotState);
            // Each click steps one setting; the values they lead to are checked after the reload:
            // 144 target FPS, save_shadows -1, auto-save 2, GIF scale 30 and duration 5.
            Host.Click("Target FPS");
            Host.Click("Shadows");
            Host.Click("Language");
            Assert.True(Host.Click("Language Spanish"));
            // Choosing Spanish changes the texts at once, so the restart alert and the shadows
            // label below already read in Spanish.
            Assert.Equal("Reinicia el juego para aplicar el nuevo idioma.", MainMenuLanguage.instance.restartAlertText.text);
            // Two toggles leave shadows where the Shadows click put them, with the label ending in
            // Activado while switched on.
            pause.Toggle_Shadows();
            Assert.EndsWith("Activado", pause.shadowsText.text);
            pause.Toggle_Shadows();
            Host.Click("LanguageClose");
            pause.GoToOptionsPanel();
            Host.Tap(KeyCode.Escape);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(-1, PlayerGarden.instance.inMenu);
            Assert.False(MusicManager.instance.sfx_music.mute);

            // Quit writes SaveFile1.es3 into the test's folder and reaches the main menu within a
            // second. Opening slot 1 and then its save entry loads the game again, which must
            // bring back the settings and the language.
            pause.Quit();
            Host.Run(1f);
            Assert.Equal("Scene_MainMenu", Host.ActiveScene);
            Assert.True(File.Exists(Path.Combine(dir, "SaveFile1.es3")));
            Host.Click("SaveSlot1");
            Host.Run(0.5f);
            Host.Click(Object.FindObjectOfType<UI_SaveFile>().gameObject);
            Host.Run(2f);
            Assert.Equal(144, Application.targetFrameRate);
            Assert.Equal(-1, PauseUI.instance.save_shadows);
            Assert.Equal((2, 30, 5), (PauseUI.instance.save_AutoSave, PauseUI.instance.save_GifScale, PauseUI.instance.save_GifDuration));
            Assert.Equal("Spanish", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void HideUiPhotoModeScreenshotAndGif()
        {
            string dir = NewGame.Start();
            AnswerClickModePrompt();
            Engine.errors.Clear();
            // F1 hides the canvas and the cells counter; a second F1 shows the game canvas again.
            Host.Tap(KeyCode.F1);
            Assert.False(NoUIMode.instance.canvasToToggle.enabled);
            Assert.False(PlayerGarden.instance.cellsText.gameObject.activeInHierarchy);
            Host.Tap(KeyCode.F1);
            Assert.True(NoUIMode.instance.gameCanvasGO.activeSelf);

            // F3 enters photo mode with inMenu 20 and time stopped, yet holding W for one second
            // still moves the camera forward by more than 0.5.
            Host.Tap(KeyCode.F3);
            Assert.Equal(20, PlayerGarden.instance.inMenu);
            Assert.Equal(0f, Time.timeScale);
            Input.PressKey(KeyCode.W);
            Host.Run(1f);
            Input.ReleaseKey(KeyCode.W);
            Assert.True(CameraMode.instance.camToMove.localPosition.z > 0.5f);
            // F12 writes exactly one file under Screenshots.
            Host.Tap(KeyCode.F12);
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "Screenshots")));
            // Leaving photo mode returns the camera to its local origin, resumes time and shows
            // the game canvas.
            Host.Tap(KeyCode.F3);
            Assert.Equal(Vector3.zero, CameraMode.instance.camToMove.localPosition);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(NoUIMode.instance.gameCanvasGO.activeSelf);
            Assert.Empty(Engine.errors);

            // F2 records for save_GifDuration seconds, and the extra half second gives time for
            // the file to be written. Afterwards exactly one gif exists anywhere under the folder,
            // and the progress label reports the path.
            PauseUI.instance.Toggle_GifOpenFolder();
            Host.Tap(KeyCode.F2);
            Host.Run(PauseUI.instance.save_GifDuration + 0.5f);
            Assert.Single(Directory.GetFiles(dir, "*.gif", SearchOption.AllDirectories));
            Assert.StartsWith("Saved in path", RecordGif.instance.progressText.text);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void SleepRestoresEnergyAndReloadsTheDayAndWithItem299TheEndingPlays()
        {
            NewGame.Start();
            AnswerClickModePrompt();
            Engine.errors.Clear();
            // Energy is lowered by 60 first; after the bed's prompt has been open for 1.5 s,
            // statMaxStamina must be at least 85.
            PlayerGarden.instance.AddStat_Energy(-60f);
            Place<Build_Bed>("Bed").interactable.Interact();
            Assert.Equal(5, PlayerGarden.instance.inMenu);
            Host.Run(1.5f);
            Assert.True(PlayerGarden.instance.statMaxStamina >= 85f);
            var cycle = DayNightCycle.instance;
            // Sleeping reloads Scene_Game and destroys the old DayNightCycle. The == check sees
            // this through Unity's null overload, which Assert.Null would not.
            Assert.True(Host.Click("Sleep Yes"));
            Host.Run(1.5f);
            Assert.True(cycle == null);
            Assert.Equal("Scene_Game", Host.ActiveScene);
            Assert.Empty(Engine.errors);

            // The reloaded day shows the click-mode prompt again, so it is answered before using
            // the second bed.
            Host.Run(1f);
            AnswerClickModePrompt();
            // With item 299 held and time at 0.7, the bed starts the ending instead: inMenu 18 and
            // the first pet in FlyAway. After 90 s the main menu is reached, with
            // weReachedTheFinal saved and the Finally free achievement set.
            InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[299], 1, false);
            DayNightCycle.instance.time = 0.7f;
            Place<Build_Bed>("Bed").interactable.Interact();
            Host.Run(1.5f);
            Assert.Equal(18, PlayerGarden.instance.inMenu);
            Assert.Equal(PetAI_Fly.State.FlyAway, PetManager.instance.firstPet.state);
            Host.Run(90f);
            Assert.Equal("Scene_MainMenu", Host.ActiveScene);
            Assert.True(new ES3File("SaveFile1.es3").Load<bool>("weReachedTheFinal", false));
            Assert.True(SteamIntegration.instance.AchievementState("Finally free"));
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void AchievementsUnlockThroughSteamAndAreCountedAndThePlayerHasANetworkName()
        {
            NewGame.Start();
            AnswerClickModePrompt();
            Engine.errors.Clear();
            var steam = SteamIntegration.instance;
            // The achievement is cleared first, so the unlock seen below comes from the radio.
            steam.ClearAchievement("Next");
            Place<Build_Radio>("Radio").GetComponent<Interactable>().Interact();
            Assert.True(steam.AchievementState("Next"));
            Assert.True(GameStats.instance.achievementsUnlocked[47]);
            // Twenty-five creature kills unlock Hunter.
            for (int i = 0; i < 25; i++) GameStats.instance.AddStat_CreatureKills();
            Assert.True(steam.AchievementState("Hunter"));

            // The network name starts as digits only, with its label hidden; V turns it into 0,
            // the digits and True, separated by spaces.
            var net = PlayerGarden.instance.GetComponent<Net_PlayerInfo>();
            Assert.Matches("^[0-9]+$", net.username);
            Assert.False(net.usernameText.gameObject.activeSelf);
            Host.Tap(KeyCode.V);
            Assert.Matches("^0 [0-9]+ True$", net.username);

            // From the main menu, slot 1's entry shows a progress other than 0%. Hunter stays
            // unlocked after leaving the game, and clearing Next takes effect at once.
            PauseUI.instance.Quit();
            Host.Run(1f);
            Host.Click("SaveSlot1");
            Host.Run(0.5f);
            Assert.NotEqual("0%", Object.FindObjectOfType<UI_SaveFile>().progressText.text);
            Assert.True(steam.AchievementState("Hunter"));
            steam.ClearAchievement("Next");
            Assert.False(steam.AchievementState("Next"));
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void DaysPassNightFallsTheWeatherIsSetAndTheRadioChangesTheSong()
        {
            NewGame.Start();
            AnswerClickModePrompt();
            Engine.errors.Clear();
            var cycle = DayNightCycle.instance;
            var controller = Place<Build_WeatherController>("WeatherController");
            // Interact2 turns off dynamic weather. Interact opens the weather menu (inMenu 16)
            // with two cards; the second is picked before Escape closes it.
            controller.interactable.Interact2();
            Assert.False(cycle.dynamic);
            controller.interactable.Interact();
            Assert.Equal(16, PlayerGarden.instance.inMenu);
            var cards = cycle.weatherTypesParent.GetComponentsInChildren<UI_WeatherType>();
            Assert.Equal(2, cards.Length);
            Host.Click(cards[1].gameObject);
            Host.Tap(KeyCode.Escape);
            Assert.Equal(-1, PlayerGarden.instance.inMenu);

            Assert.Equal(DayNightCycle.TimeOfDay.Day, cycle.timeOfDay);
            // At 0.745 it is still day, and 5 s later it is night; from 0.999, one second passes
            // midnight and days reads 1.
            cycle.time = 0.745f;
            Host.Run(5f);
            Assert.Equal(DayNightCycle.TimeOfDay.Night, cycle.timeOfDay);
            cycle.time = 0.999f;
            Host.Run(1f);
            Assert.Equal(1, cycle.days);
            // The weather picked from the card wets crops.
            Assert.True(cycle.currWeatherInfo.canWetCrops);

            // DoSpawnStar(0) reports a spawn, and the landing point is read from the
            // StarFromTheSky object it made.
            Assert.True(AmbienceEventsManager.instance.DoSpawnStar(0));
            // A second solid where it lands: one blast, which leaves the fallen star whole.
            var rock = new GameObject("Rock", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Solid") };
            rock.transform.position = Object.FindObjectOfType<StarFromTheSky>().locationToHit + Vector3.down * 0.5f;
            Host.Run(4f);
            // After the landing, no item 301 lies around. Only breaking the fallen star with a
            // 1000 hit destroys it and drops one.
            Assert.DoesNotContain(Object.FindObjectsOfType<ItemPrefab>(), drop => drop.itemInfo.itemID == 301);
            var fallen = Host.Find("FallenStar(Clone)").GetComponent<TakeOutResource>();
            InventoryManager.instance.toolIndex = -1;
            fallen.TryTakeOut_General(1000f, true);
            Host.Run(0.1f);
            Assert.True(fallen == null);
            Assert.Contains(Object.FindObjectsOfType<ItemPrefab>(), drop => drop.itemInfo.itemID == 301);

            // Using a newly placed radio switches the clip that is playing.
            var music = MusicManager.instance;
            Assert.True(music.sfx_music.isPlaying);
            AudioClip before = music.sfx_music.clip;
            Place<Build_Radio>("Radio").GetComponent<Interactable>().Interact();
            Host.Run(0.1f);
            Assert.NotSame(before, music.sfx_music.clip);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void RainWetsCropsSoTheirWaterDoesNotDrain()
        {
            NewGame.Start();
            AnswerClickModePrompt();
            // Under weather 1, one round of AddTicks leaves the water at 1; under weather 0, the
            // same round drains it to 0.
            var plot = Place<Build_CropPlot>("CropPlot");
            plot.waterLevel = 1;
            DayNightCycle.instance.SetWeather(1);
            plot.AddTicks();
            Assert.Equal(1, plot.waterLevel);
            DayNightCycle.instance.SetWeather(0);
            plot.AddTicks();
            Assert.Equal(0, plot.waterLevel);
        }

        [Fact]
        public void TheRadioNeverPlaysTheSameSongTwiceInARowAndSpeakersKeepTheMusicUp()
        {
            NewGame.Start();
            AnswerClickModePrompt();
            var music = MusicManager.instance;
            var radio = Place<Build_Radio>("Radio");
            var played = new List<AudioClip>();
            // Across eight changes in a row, no clip follows itself, and the eight picks cover
            // exactly three different clips.
            for (int i = 0; i < 8; i++)
            {
                radio.ChangeSong();
                Host.Run(0.1f);
                played.Add(music.sfx_music.clip);
            }
            Assert.All(played.Zip(played.Skip(1)), pair => Assert.NotSame(pair.First, pair.Second));
            Assert.Equal(3, played.Distinct().Count());

            // With a speaker placed, adding 1 to the volume makes the music target 1 (to three
            // decimals) after 3 s; firing the speaker's break event drops the target to 0 within
            // another 3 s.
            var speaker = Place<GardenItem>("Speaker");
            music.AddVolume(1f);
            Host.Run(3f);
            Assert.Equal(1f, music.musicVolumeTarget, 3);
            speaker.onBreakBuildEvent.Invoke();
            Host.Run(3f);
            Assert.Equal(0f, music.musicVolumeTarget);
        }

        [Fact]
        public void AfterLongPlayTheWishlistPromptShowsOnceAndItsThanksGiveTheCake()
        {
            NewGame.Start();
            AnswerClickModePrompt();
            Host.Run(3f);
            // 46 * 60 = 2760 is set on timeInIsland, and within 0.1 s the wishlist prompt opens
            // with inMenu 5.
            GameStats.instance.timeInIsland = 46 * 60;
            Host.Run(0.1f);
            Assert.Equal(5, PlayerGarden.instance.inMenu);
            // Yes and then Thanks close the prompt, give one item 300 and save the one-time flag
            // read below.
            Assert.True(Host.Click("Wishlist Yes"));
            Assert.True(Host.Click("Wishlist Thanks"));
            Assert.Equal(1, InventoryManager.instance.itemsInInv[300]);
            Assert.Equal(-1, PlayerGarden.instance.inMenu);
            Assert.True(SaveDataGarden.instance.es3File.Load<bool>("DemoWishlist.oneTimeAskWishlistGame", false));
        }

        [Fact]
        public void TasksOnlyMoveForwardAndFinishingTheLastPassesTheList()
        {
            NewGame.Start();
            AnswerClickModePrompt();
            var tasks = TasksManager.instance;
            // SetTask(2) after SetTask(3) does not go back, and FinishTask(2) while on task 3
            // changes nothing. Finishing the current task 5 moves the index to 6 and marks it
            // finished, and 6 survives a save, quit and load.
            tasks.SetTask(3);
            tasks.SetTask(2);
            tasks.FinishTask(2);
            Assert.Equal(3, tasks.taskIndex);
            Assert.False(tasks.taskFinished);
            tasks.SetTask(5);
            tasks.FinishTask(5);
            Assert.Equal(6, tasks.taskIndex);
            Assert.True(tasks.taskFinished);
            IslandsManager.instance.maxBiomeIndex = 1;
            NewGame.SaveQuitAndLoad();
            Assert.Equal(6, TasksManager.instance.taskIndex);
        }

        [Fact]
        public void TheDayWeatherAndAnsweredPromptAreKeptInTheSave()
        {
            NewGame.Start();
            AnswerClickModePrompt();
            Host.Run(2.5f);
            var cycle = DayNightCycle.instance;
            // Day count 3, fixed weather 1 and time 0.9 are saved on quit. After reloading through
            // the menu, 0.9 reads as night, the weather is the same GameScene.Weathers[1] object,
            // and the click-mode prompt stays hidden.
            cycle.days = 3;
            cycle.dynamic = false;
            cycle.SetWeather(1);
            cycle.time = 0.9f;
            PauseUI.instance.Quit();
            Host.Run(1f);
            Host.Click("SaveSlot1");
            Host.Run(0.5f);
            Host.Click(Object.FindObjectOfType<UI_SaveFile>().gameObject);
            Host.Run(3f);

            cycle = DayNightCycle.instance;
            Assert.Equal(3, cycle.days);
            Assert.Equal(DayNightCycle.TimeOfDay.Night, cycle.timeOfDay);
            Assert.False(cycle.dynamic);
            Assert.Same(GameScene.Weathers[1], cycle.currWeatherInfo);
            Assert.False(HoldClickModeAtStart.instance.gameObject.activeSelf);
            Assert.Equal(-1, PlayerGarden.instance.inMenu);
        }
    }
}

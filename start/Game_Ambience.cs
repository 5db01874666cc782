/*
 * Fills in the ambience side of the scene: weather, music, falling stars, ambient sounds, four
 * small builds, tasks, the wishlist and bed menus, photo mode, languages and the pause menu.
 * Weathers, songs, the weather card, the falling objects and the builds are each made on first
 * read and kept in static fields, so a later Build reuses them. SetupAmbience hands these to
 * DayNightCycle, MusicManager, AmbienceEventsManager and AmbientSoundsManager. It touches the
 * build properties so they exist before GameScene reads the part list, and sets AudioManager2's
 * private sound list by reflection. Listeners on shared static content are added once, guarded by
 * tasksJoined. The rest builds UI children and wires their buttons to the managers' methods.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>Day, night, weather, music and ambience; tasks, pause and settings; sleep and the ending.</summary>
    public static partial class GameScene
    {
        static WeatherInfo[] weathers;
        static MusicTrackInfo[] songs;
        static UI_WeatherType weatherCard;
        static StarFromTheSky[] fallers;
        static GardenItem weatherController, radio, speaker, bed;
        /// <summary>
        /// Static, like the content it guards, so a second Build does not add the same listeners
        /// again.
        /// </summary>
        static bool tasksJoined;
        /// <summary>
        /// Each name becomes a Sound with a new empty clip, giving every listed name an entry in
        /// AudioManager2.
        /// </summary>
        static readonly string[] soundNames = { "AutoSaveDone", "Build_Bed_GoToBed", "Build_Bed_Sleep", "Build_Bed_Sleep_Bonus", "Build_OpenMenu_CreditShop", "Build_Radio_ChangeSong",
            "Build_WeatherController_ChangeMode", "Cancel", "ChangeHotbarCategory", "Env_StarHitFloor", "Inv_ChangeCategory", "Inv_PreviewItem", "NewTask", "RecordGif_Start", "RecordGif_Stop" };

        /// <summary>
        /// A build cost of the given count of item 1, which GameContent names Wood.
        /// </summary>
        static GardenItemInfo.ItemMaterial[] Wood(int quantity) => new[] { new GardenItemInfo.ItemMaterial { itemInfo = GameContent.Items[1], quantityNeeded = quantity } };

        /// <summary>
        /// Two weathers: Sunny with rain 0 and Rain with rain 1.
        /// </summary>
        public static WeatherInfo[] Weathers => weathers ??= new[] { Weather("Sunny", DayNightCycle.Weather.Sunny, 0f), Weather("Rain", DayNightCycle.Weather.Rain, 1f) };

        static WeatherInfo Weather(string name, DayNightCycle.Weather kind, float rain)
        {
            var info = ScriptableObject.CreateInstance<WeatherInfo>();
            info.name = info.weatherName = name;
            info.weather = kind;
            info.fogMult = Vector2.one;
            info.rainPercentage = rain;
            info.sunIntensityInRain = 0.5f;
            // Only weathers with some rain can wet crops: false for Sunny, true for Rain.
            info.canWetCrops = rain > 0f;
            return info;
        }

        /// <summary>
        /// Range(1, 3) yields 1, 2 and 3, giving Song 1 to Song 3.
        /// </summary>
        static MusicTrackInfo[] Songs => songs ??= Enumerable.Range(1, 3).Select(i =>
        {
            var song = ScriptableObject.CreateInstance<MusicTrackInfo>();
            song.name = song.musicTrackName = "Song " + i;
            song.musicTrack = new AudioClip { length = 120f };
            return song;
        }).ToArray();

        static UI_WeatherType WeatherCard
        {
            get
            {
                if (weatherCard == null)
                {
                    // The prefab brings the Canvas; the weather card component is added after it
                    // and pointed at that canvas.
                    GameObject go = Content.Prefab("UI_WeatherType", typeof(RectTransform), typeof(Canvas));
                    weatherCard = go.AddComponent<UI_WeatherType>();
                    weatherCard.canvas = go.GetComponent<Canvas>();
                    Wiring.WireTree(go);
                }
                return weatherCard;
            }
        }

        /// <summary>What falls from the sky: a star, a mineral and a drool meteorite, each leaving a prop that breaks for its item (301-303).</summary>
        static StarFromTheSky[] Fallers => fallers ??= new[] { "Star", "Mineral", "Meteorite" }.Select((name, i) =>
        {
            // Index i gives item 301 + i: the Star drops 301, the Mineral 302 and the Meteorite
            // 303.
            var star = Content.Prefab("Falling" + name, typeof(SphereCollider), typeof(Rigidbody), typeof(StarFromTheSky)).GetComponent<StarFromTheSky>();
            star.GetComponent<SphereCollider>().isTrigger = true;
            // With gravity off, the falling object moves only by its own forceToMove.
            star.GetComponent<Rigidbody>().useGravity = false;
            star.solidMask = LayerMask.GetMask("Solid");
            star.creatureMask = LayerMask.GetMask("Enemy");
            star.forceToMove = 30f;
            star.fallenStarGO = FallenProp(name, 301 + i);
            star.starCollideParticles = Content.Prefab("Particle_" + name, typeof(ParticleSystem));
            Wiring.WireTree(star.gameObject);
            return star;
        }).ToArray();

        /// <summary>
        /// Renames the item, giving Star Fragment for the star, and builds a breakable prop that
        /// drops it.
        /// </summary>
        static GameObject FallenProp(string name, int item)
        {
            GameContent.Items[item].itemName = name + " Fragment";
            var prop = GameContent.Resource("Fallen" + name, name, GameContent.Items[item]);
            // One to three fragments per break.
            prop.itemPoolGroups[0].quantityToSpawn = new Vector2(1, 3);
            // Only the star's prop unlocks an achievement when destroyed.
            if (name == "Star") prop.onDestroyEvent.AddListener(prop.ACH_BreakingAStar);
            return prop.gameObject;
        }

        static GardenItem WeatherController
        {
            get
            {
                if (weatherController == null)
                {
                    weatherController = Builds.Make("WeatherController", Wood(10), typeof(Build_WeatherController));
                    var build = weatherController.GetComponent<Build_WeatherController>();
                    (build.gardenItem, build.interactable) = (weatherController, weatherController.interactable);
                    // The first interact key opens the menu and the second toggles permanent
                    // climate; key tips refresh once the build is placed.
                    weatherController.interactable.onInteractEvent.AddListener(build.OpenTeleportMenu);
                    weatherController.interactable.onInteract2Event.AddListener(build.TogglePermanentClimate);
                    weatherController.onPlacedEvent.AddListener(build.UpdateKeyTips);
                    Wiring.WireTree(weatherController.gameObject);
                }
                return weatherController;
            }
        }

        static GardenItem Radio
        {
            get
            {
                if (radio == null)
                {
                    radio = Builds.Make("Radio", Wood(3), typeof(Build_Radio));
                    radio.interactable.onInteractEvent.AddListener(radio.GetComponent<Build_Radio>().ChangeSong);
                    Wiring.WireTree(radio.gameObject);
                }
                return radio;
            }
        }

        static GardenItem Speaker
        {
            get
            {
                if (speaker == null)
                {
                    speaker = Builds.Make("Speaker", Wood(3), typeof(Build_Speaker));
                    // The speaker count goes up when one is placed and down when one is broken.
                    speaker.onPlacedEvent.AddListener(speaker.GetComponent<Build_Speaker>().AddSpeakerQuantity);
                    speaker.onBreakBuildEvent.AddListener(speaker.GetComponent<Build_Speaker>().RemoveSpeakerQuantity);
                }
                return speaker;
            }
        }

        /// <summary>
        /// A whole-number slider under the pause object, ranging from min to max inclusive.
        /// </summary>
        static Slider OptionSlider(Component pause, string name, float min, float max)
        {
            Slider slider = Under<Slider>(pause.gameObject);
            (slider.name, slider.maxValue, slider.minValue, slider.wholeNumbers) = (name, max, min, true);
            return slider;
        }

        static GardenItem Bed
        {
            get
            {
                if (bed == null)
                {
                    bed = Builds.Make("Bed", Wood(5), typeof(Build_Bed));
                    var build = bed.GetComponent<Build_Bed>();
                    build.interactable = bed.interactable;
                    bed.interactable.onInteractEvent.AddListener(build.OpenCraftMenu);
                    bed.onPlacedEvent.AddListener(build.UpdateKeyTips);
                    Wiring.WireTree(bed.gameObject);
                    // Renaming item 299 happens only on the first read of Bed.
                    GameContent.Items[299].itemName = "Wake-up Bell";
                }
                return bed;
            }
        }

        static partial void SetupAmbience(List<GameObject> objects, GameObject player)
        {
            var cycle = objects.Get<DayNightCycle>();
            cycle.weatherList = Weathers;
            cycle.menuGO = new GameObject("WeatherMenu", typeof(RectTransform));
            cycle.menuGO.transform.SetParent(cycle.transform, false);
            // Weather cards are laid out in a row under the hidden menu.
            cycle.weatherTypesParent = Under<HorizontalLayoutGroup>(cycle.menuGO).transform;
            cycle.weatherTypePrefab = WeatherCard;

            var music = objects.Get<MusicManager>();
            music.songsArray = Songs.ToList();
            // The outside and mine lists share one array, while songsArray is a separate List copy
            // of it.
            music.songsOutsideArray = music.songsMinesArray = Songs;

            var events = objects.Get<AmbienceEventsManager>();
            (events.starPrefab, events.mineralPrefab, events.meteoriteDroolPrefab) = (Fallers[0], Fallers[1], Fallers[2]);
            var ambient = objects.Get<AmbientSoundsManager>();
            // Three ambience sounds, each on its own child with its own AudioSource.
            ambient.ambienceSounds = Enumerable.Range(0, 3).Select(_ => Under<AmbienceSound>(ambient.gameObject)).ToArray();
            foreach (AmbienceSound sound in ambient.ambienceSounds) sound.audioSource = sound.gameObject.AddComponent<AudioSource>();

            _ = (WeatherController, Radio, Speaker, Bed); // registered with the build system before GameScene reads the parts
            // The private field is found by name. If it were renamed, GetField would return null
            // and SetValue would throw.
            typeof(AudioManager2).GetField("sounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(objects.Get<AudioManager2>(), soundNames.Select(name => new Sound { name = name, clip = new AudioClip() }).ToArray());

            // No task is set at start.
            objects.Get<TasksManager>().taskIndex = -1;
            if (!tasksJoined)
            {
                tasksJoined = true;
                // Placing the workbench (build index 0) finishes task 1 and brings task 2; the monolith, looked at while task 3 is on, brings task 4.
                Workbench.gardenItem.onPlacedEvent.AddListener(() => TasksManager.instance.FinishTask(1, 2, 4));
                Prop_BiomeEspansionManager monolith = GameContent.IsleParent.expansionMonolithGO;
                var setTask = monolith.gameObject.AddComponent<SetTask>();
                (setTask.taskIndex, setTask.delay, setTask.biomeExpansion) = (4, 1, monolith.biomeExpansion);
                // Task 4 is set one second after the monolith's expansion is looked at.
                monolith.biomeExpansion.interactable.onLookAtEvent.AddListener(setTask.SetATask);
                // The biomes' night: star rain while it lasts, and a chance of one star; the new morning brings a bottle.
                foreach (BiomeInfo biome in GameContent.Archipelago.islands.Select(island => island.biomeInfo))
                {
                    // These listeners sit on shared BiomeInfo assets, which is why they are added
                    // only once.
                    biome.onStartNightEvent.AddListener(biome.TryRainOfStars);
                    biome.onStartNightEvent.AddListener(biome.TrySpawnOneStar);
                    biome.onEndNightEvent.AddListener(biome.StopRainOfStars);
                    // The lambda reads BottlesManager.instance when each night ends, so it uses
                    // whichever instance is current then.
                    biome.onEndNightEvent.AddListener(() => BottlesManager.instance.SpawnBottle());
                }
                // The wishlist's cake (item 300) unlocks its achievement when it comes into the inventory.
                GameContent.Items[300].onPickupEvent.AddListener(GameContent.Items[300].ACH_CakeWasntLie);
            }
            // Six tasks, numbered 0 to 5 by their order, each using the same text as name and
            // description.
            objects.Get<TasksManager>().tasksList = new[] { "Break a tree", "Place a workbench", "Equip a tool", "Research a recipe", "Expand the island", "Explore the archipelago" }
                .Select(task => new TasksManager.Task { taskName = task, taskDescription = task }).ToArray();

            player.AddComponent<Net_PlayerInfo>();
            var wishlist = Wiring.SpawnOne("DemoWishlist", typeof(DemoWishlist)).GetComponent<DemoWishlist>();
            objects.Add(wishlist.gameObject);
            wishlist.wishlistGO = Under<VerticalLayoutGroup>(wishlist.gameObject).gameObject;
            wishlist.wishlistGroupGO = Under<VerticalLayoutGroup>(wishlist.wishlistGO).gameObject;
            wishlist.wishlistThanksGO = Under<VerticalLayoutGroup>(wishlist.wishlistGO).gameObject;
            // The wishlist and its thanks panel both start hidden.
            wishlist.wishlistThanksGO.SetActive(false);
            wishlist.wishlistGO.SetActive(false);
            UiButton(wishlist.wishlistGroupGO, "Wishlist Yes", wishlist.DoWishlistGame);
            UiButton(wishlist.wishlistGroupGO, "Wishlist No", wishlist.DisableWishlistGroup);
            UiButton(wishlist.wishlistThanksGO, "Wishlist Thanks", wishlist.DisableWishlistsThanks);
            wishlist.cakeInfo = GameContent.Items[300];
            wishlist.cakeInfo.itemName = "Cake";
            var beds = objects.Get<UI_BedManager>();
            beds.menuGO = Under<VerticalLayoutGroup>(beds.gameObject).gameObject;
            // The sleep menu starts hidden, with a Yes and a No button.
            beds.menuGO.SetActive(false);
            UiButton(beds.menuGO, "Sleep Yes", beds.Sleep_Yes);
            UiButton(beds.menuGO, "Sleep No", beds.Sleep_No);
            objects.AddRange(Wiring.Spawn(typeof(FinalAnimationBG)));

            // Passing true also searches inactive children, and finds the camera Build placed
            // under the pivot.
            var camera = player.GetComponentInChildren<Camera>(true);
            var photo = objects.Get<CameraMode>();
            (photo.camToMove, photo.myCamera, photo.cameraInput) = (camera.transform, camera, player.GetComponent<TelviVel.FirstPersonController.CameraInput>());
            // One profile holding colour adjustment and bloom effects for photo mode.
            photo.volumeEffectsList = new[] { new UnityEngine.Rendering.VolumeProfile { components = { ScriptableObject.CreateInstance<UnityEngine.Rendering.Universal.ColorAdjustments>(), ScriptableObject.CreateInstance<UnityEngine.Rendering.Universal.Bloom>() } } };
            objects.Get<RecordGif>().cam = camera;

            var languages = Wiring.SpawnOne("MainMenuLanguage", typeof(MainMenuLanguage)).GetComponent<MainMenuLanguage>();
            objects.Add(languages.gameObject);
            languages.panelGO = Under<VerticalLayoutGroup>(languages.gameObject).gameObject;
            languages.panelGO.SetActive(false);
            languages.flagsGroupGO = Under<VerticalLayoutGroup>(languages.panelGO).gameObject;
            // Reads only the first line of Localization.csv from the app's base folder, splits it
            // on commas and skips the first column. A header of Key,English,Spanish gives two
            // buttons, Language English and Language Spanish. A missing file makes ReadLines
            // throw, and an empty file makes First throw.
            languages.languagesList = System.IO.File.ReadLines(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Localization.csv")).First().Split(',').Skip(1).Select(language =>
            {
                var button = Under<UI_SetLanguage>(languages.flagsGroupGO);
                button.name = "Language " + language;
                button.setLanguage = button.gameObject.AddComponent<I2.Loc.SetLanguage>();
                button.setLanguage._Language = language;
                button.gameObject.AddComponent<Button>().onClick.AddListener(button.SetLanguage);
                return button;
            }).ToArray();

            var pause = objects.Get<PauseUI>();
            pause.mainCamera = camera;
            // A single 1920 by 1080 resolution is offered.
            pause.resolutions = new[] { new PauseUI.ResolutionItem { horizontal = 1920, vertical = 1080 } };
            // The pause menu: its main panel's buttons, and the settings and stats panels that go back to it.
            pause.pauseGroup = PlayerPanel(pause, "PauseGroup", false);
            (pause.optionsPanel, pause.settingsPanel, pause.statsPanel) = (PlayerPanel(pause.pauseGroup.transform, "OptionsPanel"), PlayerPanel(pause.pauseGroup.transform, "SettingsPanel"), PlayerPanel(pause.pauseGroup.transform, "StatsPanel"));
            // The main panel gets five buttons, each bound to its PauseUI method.
            foreach ((string name, UnityEngine.Events.UnityAction action) in new (string, UnityEngine.Events.UnityAction)[] { ("Resume", pause.Resume), ("Settings", pause.GoToSettingsPanel), ("Stats", pause.GoToStatsPanel), ("Save", pause.SaveManually), ("Quit", pause.Quit) })
                UiButton(pause.optionsPanel, name, action);
            UiButton(pause.settingsPanel, "SettingsBack", pause.GoToOptionsPanel);
            UiButton(pause.statsPanel, "StatsBack", pause.GoToOptionsPanel);
            // The settings panel holds the key bindings, a button an option and the language menu, which its close button hides again.
            foreach (PauseUI.KeyBindingSetting key in pause.keyBindingsInSettings) key.keyText.transform.parent.SetParent(pause.settingsPanel.transform, false);
            // One button per setting toggle, plus Language, which opens the language menu.
            foreach ((string name, UnityEngine.Events.UnityAction action) in new (string, UnityEngine.Events.UnityAction)[] { ("Target FPS", pause.Toggle_TargetFPS), ("Resolution", pause.Toggle_Resolution),
                ("Screen Mode", pause.Toggle_ScreenMode), ("Shadows", pause.Toggle_Shadows), ("Bloom", pause.Toggle_Bloom), ("Hunger Sounds", pause.Toggle_HungerSounds), ("Particles Destroy", pause.Toggle_ParticlesDestroy),
                ("Particles Ambient", pause.Toggle_ParticlesAmbient), ("Invert Mouse X", pause.Toggle_InvertMouseX), ("Invert Mouse Y", pause.Toggle_InvertMouseY), ("Flashing", pause.Toggle_Flashing),
                ("Camera Shake", pause.Toggle_CameraShake), ("Camera Tilt", pause.Toggle_CameraTilt), ("Click Mode", pause.Toggle_ClickMode), ("Pickup Alerts", pause.Toggle_PickupAlerts),
                ("Credits Number", pause.Toggle_CreditsNumber), ("Item In Hand", pause.Toggle_ItemInHand), ("Gif Open Folder", pause.Toggle_GifOpenFolder), ("Distant Islands", pause.Toggle_DistantIslands),
                ("Chill Mode", pause.Toggle_ChillMode), ("Auto Save New File", pause.Toggle_AutoSaveNewFile), ("Language", () => languages.ToggleMenu(true)) })
                UiButton(pause.settingsPanel, name, action);
            // The close button hides the language menu again.
            UiButton(languages.panelGO, "LanguageClose", () => languages.ToggleMenu(false));
            pause.renderDistInputField = Under<TMPro.TMP_InputField>(pause.settingsPanel);
            // The input field gets a TextMeshPro child as its text component.
            pause.renderDistInputField.textComponent = Under<TMPro.TextMeshProUGUI>(pause.renderDistInputField.gameObject);
            // The options' ranges: auto-save every 0 (off) to 6 times ten minutes, GIFs at 10-50% scale and 1-10 s long.
            pause.autoSaveSlider = OptionSlider(pause, "AutoSave", 0, 6);
            pause.gifScaleSlider = OptionSlider(pause, "GifScale", 10, 50);
            pause.gifDurationSlider = OptionSlider(pause, "GifDuration", 1, 10);
            // A single General category, placed under the pause object.
            pause.settingsCategories = new[] { new PauseUI.SettingsCategory { settingCatName = "General", settingGroup = Under<VerticalLayoutGroup>(pause.gameObject).gameObject } };
        }
    }
}

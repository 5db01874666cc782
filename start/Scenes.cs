/*
 * Builds each scene's root objects through Wiring.Spawn, fills the fields an inspector would have
 * set, and calls Wiring.Activate only after all of that wiring is done. Every scene starts from
 * Common, which adds the camera, audio listener and event system. The main menu gets its save
 * slots, a language button per column of Localization.csv and UI buttons bound to the menu
 * components' methods; the game and house scenes hand their building to GameScene and HouseScene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start
{
    /// <summary>The scenes' builders: the root objects with the real components, and what their inspectors would hold.</summary>
    public static class Scenes
    {
        /// <summary>
        /// How many mini save slots the menu builds, named SaveSlot1 to SaveSlot4.
        /// </summary>
        public const int SaveSlots = 4;

        static GameObject Common()
        {
            var cam = Wiring.Spawn(typeof(Camera), typeof(AudioListener), typeof(EventSystem));
            // The MainCamera tag is what lets Camera.main find this camera.
            cam[0].tag = "MainCamera";
            return cam[0];
        }

        public static void BuildMainMenu()
        {
            Common();
            var menu = Wiring.Spawn(typeof(SteamIntegration), typeof(AudioManager2), typeof(LevelManager), typeof(LoadingScreenBG), typeof(MainMenuManager), typeof(UI_SaveFile),
                typeof(MainMenuTittleBlock), typeof(MainMenuLanguage), typeof(MainMenu), typeof(GameVersionManager), typeof(GameVersionText));
            var slots = Enumerable.Range(0, SaveSlots).Select(i => Wiring.Spawn(typeof(UI_MiniSaveSlot))[0]).ToList();
            for (int i = 0; i < slots.Count; i++) slots[i].name = "SaveSlot" + (i + 1);
            menu.Get<MainMenuManager>().miniSaveSlots = slots.Select(s => s.GetComponent<UI_MiniSaveSlot>()).ToArray();
            menu.Get<MainMenuTittleBlock>().mainblocksList = Content.BiomeBlocks;
            // Reads only the file's header row and skips its first column: a header
            // "Key,English,French" gives the buttons "Language English" and "Language French". A
            // missing file throws here.
            menu.Get<MainMenuLanguage>().languagesList = System.IO.File.ReadLines(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Localization.csv")).First().Split(',').Skip(1).Select(language =>
            {
                var button = Wiring.Spawn(typeof(UI_SetLanguage))[0].GetComponent<UI_SetLanguage>();
                button.name = "Language " + language;
                button.setLanguage = button.gameObject.AddComponent<I2.Loc.SetLanguage>();
                button.setLanguage._Language = language;
                button.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(button.SetLanguage);
                return button;
            }).ToArray();
            // The slot's copy and delete buttons, the delete alert's confirm and cancel, the house scene and quit.
            GameObject buttons = menu.Get<MainMenuManager>().gameObject;
            var saveFile = menu.Get<UI_SaveFile>();
            saveFile.duplicateGO = GameScene.UiButton(buttons, "duplicateGO", saveFile.Action_MakeCopy).gameObject;
            saveFile.deleteFileGO = GameScene.UiButton(buttons, "deleteFileGO", saveFile.Action_ToggleDeleteAlert).gameObject;
            // The alert is an object under the menu's button holder, also stored as the manager's
            // deleteAlertGO.
            GameObject alert = menu.Get<MainMenuManager>().deleteAlertGO = GameScene.Under<RectTransform>(buttons).gameObject;
            alert.name = "DeleteAlert";
            // Confirm deletes the slot through UI_SaveFile and also hides the alert; cancel only
            // hides it.
            GameScene.UiButton(alert, "DeleteConfirm", saveFile.DeleteThisSlot).onClick.AddListener(() => alert.SetActive(false));
            GameScene.UiButton(alert, "DeleteCancel", () => alert.SetActive(false));
            // The House button opens scene index 2.
            GameScene.UiButton(buttons, "House", () => menu.Get<MainMenu>().OpenScene(2));
            // The quit button's label gets an UpdateTranslationInStart with prefix "MainMenu" and
            // its own text component showing "Quit".
            var quit = GameScene.Under<UpdateTranslationInStart>(GameScene.UiButton(buttons, "Quit", menu.Get<MainMenu>().QuitApplication).gameObject);
            (quit.prefix, quit.text) = ("MainMenu", quit.gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            quit.text.text = "Quit";
            // Activation comes after every field is set, so the components start with the wiring
            // complete.
            Wiring.Activate();
        }

        public static void BuildGame()
        {
            GameScene.Build(Common());
            Wiring.Activate();
        }

        public static void BuildHouse()
        {
            Common();
            HouseScene.Build();
            Wiring.Activate();
        }
    }
}

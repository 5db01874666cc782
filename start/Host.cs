using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>The host's part: registers the scenes, runs frames and sends the player's input.</summary>
    public static class Host
    {
        public const float FrameTime = 1f / 30f;
        static bool booted;
        static int logRead, errorRead;

        /// <summary>Starts the program: what a previous start in this process left (objects kept across scenes, held keys, time scale) is cleared first.</summary>
        public static void Boot()
        {
            foreach (Transform root in Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && t != Content.Prefabs).ToList()) Object.DestroyImmediate(root.gameObject);
            foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode))) Input.ReleaseKey(key);
            Input.SetAxis("Mouse X", 0);
            Input.SetAxis("Mouse Y", 0);
            Time.timeScale = 1;
            if (!booted)
            {
                booted = true;
                Engine.RegisterScene("Scene_MainMenu", 0, Scenes.BuildMainMenu);
                Engine.RegisterScene("Scene_Game", 1, Scenes.BuildGame);
                Engine.RegisterScene("Scene_House", 2, Scenes.BuildHouse);
            }
            Engine.LoadSceneNow(0);
            Run(FrameTime);
        }

        public static string ActiveScene => SceneManager.GetActiveScene().name;

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Engine.Frame(FrameTime);
        }

        public static void Tap(KeyCode key)
        {
            Input.PressKey(key); Engine.Frame(FrameTime);
            Input.ReleaseKey(key); Engine.Frame(FrameTime);
        }

        /// <summary>Types the text's characters one a frame, as the keyboard would: each presses its key and gives its character.</summary>
        public static void Type(string text)
        {
            foreach (char c in text)
            {
                var key = (KeyCode)char.ToLowerInvariant(c);
                Input.PressKey(key);
                Input.TypeText(c.ToString());
                Engine.Frame(FrameTime);
                Input.ReleaseKey(key);
            }
            Engine.Frame(FrameTime);
        }

        /// <summary>The n-th active object of that name in hierarchy order (1 = first).</summary>
        public static GameObject Find(string name, int n = 1) => Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
            .SelectMany(root => root.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Where(g => g.name == name).ElementAtOrDefault(n - 1);

        /// <summary>Clicks a UI object as the pointer would (enter, down, up, click) inside a frame: the n-th active one of that name.</summary>
        public static bool Click(string name, int n = 1)
        {
            GameObject go = Find(name, n);
            if (go == null) return false;
            Click(go);
            return true;
        }

        public static void Click(GameObject go)
        {
            Engine.InNextUpdate(() => EventSystem.Click(go));
            Engine.Frame(FrameTime);
        }

        public static List<string> TakeLog()
        {
            var lines = Debug.lines.Skip(logRead).ToList();
            logRead = Debug.lines.Count;
            // What scripts threw, also while the game has turned logging off.
            lines.AddRange(Engine.errors.Skip(errorRead).Select(e => "Error: " + e).Where(e => !lines.Contains(e)).ToList());
            errorRead = Engine.errors.Count;
            return lines;
        }
    }
}

// Stand-in for the engine's input: keys, mouse buttons, axes and mouse position, fed by the host for the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301, RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Dictionary<string, KeyCode[]> buttons;
        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; private set; } = "";

        /// <summary>Host: presses a key (held until released).</summary>
        public static void PressKey(KeyCode k) { if (held.Add(k)) down.Add(k); }
        public static void ReleaseKey(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        public static void TypeText(string s) => inputString += s;
        /// <summary>Host: the value of an analog axis (mouse movement, scroll) for the next frame.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); inputString = "";
            axes.Remove("Mouse X"); axes.Remove("Mouse Y"); axes.Remove("Mouse ScrollWheel");
        }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        /// <summary>
        /// A name that matches no KeyCode becomes KeyCode.None, so GetKey("no such key") quietly
        /// returns false, unlike Unity, which throws an ArgumentException for an unknown key name.
        /// </summary>
        static KeyCode Parse(string name) => Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) ? k : KeyCode.None;
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        static KeyCode[] Button(string name)
        {
            if (buttons == null)
            {
                buttons = new Dictionary<string, KeyCode[]>();
                string path = Path.Combine(AppContext.BaseDirectory, "InputAxes.txt");
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('=')))
                    {
                        string[] kv = line.Split('=');
                        buttons[kv[0].Trim()] = kv[1].Split(',').Select(s => Parse(s.Trim())).ToArray();
                    }
            }
            if (buttons.TryGetValue(name, out KeyCode[] keys)) return keys;
            throw new ArgumentException("Input Button " + name + " is not setup.");
        }
        public static bool GetButton(string name) => Button(name).Any(GetKey);
        public static bool GetButtonDown(string name) => Button(name).Any(GetKeyDown);
        public static bool GetButtonUp(string name) => Button(name).Any(GetKeyUp);

        /// <summary>Analog axes as the host set them; Horizontal and Vertical from the default keys.</summary>
        public static float GetAxis(string name) => GetAxisRaw(name);
        /// <summary>
        /// GetAxis returns this raw value with no smoothing, unlike Unity, where keyboard-driven
        /// axes ramp toward their target by the axis gravity and sensitivity settings.
        /// </summary>
        public static float GetAxisRaw(string name)
        {
            if (axes.TryGetValue(name, out float v)) return v;
            if (name == "Horizontal") return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (name == "Vertical") return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1 : 0);
            // An axis the host never set and that is not Horizontal or Vertical reads as 0 here,
            // unlike Unity, which throws an ArgumentException for an axis that is not set up.
            return 0;
        }
    }
}

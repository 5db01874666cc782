/*
 * Boots the host, then reads console lines until end of input, a quit request from the
 * application, or the word "quit". Each line is split on spaces and its first word picks an input
 * action, a wait, a click, a reflective method call or a log dump. Input actions set Input and
 * then advance the host briefly so the scene's scripts can read them. After every line Report
 * prints only what changed since the previous call, using the state kept in scene, chatRead and
 * shown. A malformed command prints "bad command" and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EasyBuildSystem.Features.Runtime.Buildings.Manager;
using UnityEngine;

namespace Start
{
    /// <summary>The program's start: boots the host and reads typed commands.</summary>
    public static class Program
    {
        static string scene;
        /// <summary>
        /// Chat popups already printed; entries are never removed, so each popup object is printed
        /// at most once.
        /// </summary>
        static readonly HashSet<UI_ChatlogPopup> chatRead = new HashSet<UI_ChatlogPopup>();
        /// <summary>
        /// Every text and its content as of the previous Report, replaced whole on each call.
        /// </summary>
        static Dictionary<TMPro.TMP_Text, string> shown = new Dictionary<TMPro.TMP_Text, string>();

        public static void Main(string[] args)
        {
            Host.Boot();
            Report();
            string line;
            while ((line = Console.ReadLine()) != null && !Application.quitRequested)
            {
                // Repeated spaces collapse, so a blank or all-space line has no words and is
                // skipped.
                string[] p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0) continue;
                try
                {
                    switch (p[0])
                    {
                        // Each input command advances 0.05 seconds so the new input state is seen
                        // before the next command.
                        case "press": Input.PressKey(Key(p[1])); Host.Run(0.05f); break;
                        case "release": Input.ReleaseKey(Key(p[1])); Host.Run(0.05f); break;
                        case "tap": Host.Tap(Key(p[1])); break;
                        case "mouse": Input.SetAxis("Mouse X", ParseFloat(p[1])); Input.SetAxis("Mouse Y", ParseFloat(p[2])); Host.Run(0.05f); break;
                        case "scroll": Input.SetAxis("Mouse ScrollWheel", ParseFloat(p[1])); Host.Run(0.05f); break;
                        // Takes the raw line after the four-letter command word, so inner spacing
                        // survives: "type  a  b" types "a  b".
                        case "type": Host.Type(line.Trim().Substring(4).Trim()); break;
                        case "wait": Host.Run(ParseFloat(p[1])); break;
                        case "click":
                            int n = 1;
                            // A trailing number picks the nth match only after at least two words:
                            // "click Save 2" clicks the second "Save", but "click 2" looks for the
                            // text "2".
                            bool nth = p.Length > 2 && int.TryParse(p[p.Length - 1], out n);
                            Console.WriteLine(Host.Click(string.Join(" ", p.Skip(1).Take(p.Length - (nth ? 2 : 1))), nth ? n : 1) ? "clicked" : "not found");
                            break;
                        case "scene": Console.WriteLine("Scene: " + Host.ActiveScene); break;
                        case "call": Console.WriteLine(Call(p[1], p.Skip(2).ToArray())); break;
                        case "log": foreach (string l in Host.TakeLog()) Console.WriteLine(l); break;
                        case "quit": return;
                        default: Console.WriteLine("unknown command"); break;
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException) { Console.WriteLine("bad command: " + e.Message); }
                Report();
            }
        }

        /// <summary>Prints what the player would read: a scene change, new chat log lines and the texts on screen that changed.</summary>
        static void Report()
        {
            // scene starts null, so the first Report always prints the scene.
            bool loaded = Host.ActiveScene != scene;
            if (loaded) Console.WriteLine("Scene: " + (scene = Host.ActiveScene));
            // HashSet.Add both filters out popups already seen and records the new ones.
            foreach (UI_ChatlogPopup popup in UnityEngine.Object.FindObjectsOfType<UI_ChatlogPopup>().Where(chatRead.Add))
                Console.WriteLine("Chat: " + popup.chatlogText.text);
            var now = UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>().ToDictionary(t => t, t => t.text);
            // After a scene change the texts are recorded but not printed, so a new scene's texts
            // are not all dumped at once; chat popup texts are skipped here because they print as
            // Chat lines.
            if (!loaded)
                foreach (var text in now.Where(t => !string.IsNullOrEmpty(t.Value) && (!shown.TryGetValue(t.Key, out string before) || before != t.Value) && !(t.Key.GetComponentInParent<UI_ChatlogPopup>() != null)))
                    Console.WriteLine("Text " + text.Key.name + ": " + text.Value);
            shown = now;
        }

        /// <summary>Calls a public method of the scene's object of that type, as a wired button or event would: "call Type.Method [arguments]"; an item is given by its ID, a build by its index in the build list; what the method throws is printed.</summary>
        static string Call(string target, string[] arguments)
        {
            string[] parts = target.Split('.');
            // Matches the type's short name; with several such objects, the one picked depends on
            // FindObjectsOfType's order. A target without a dot throws IndexOutOfRange, which Main
            // reports.
            var component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name == parts[0]);
            // Overloads are told apart only by how many parameters they have.
            MethodInfo method = component?.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == arguments.Length);
            if (method == null) return "not found";
            // An ItemInfo argument indexes ItemList.instance.itemList and a GardenItemInfo
            // argument indexes BuildingPartReferences; any other argument is converted with the
            // invariant culture, so "call T.M 1.5 true" passes 1.5 and true.
            object[] values = method.GetParameters().Select((x, i) => x.ParameterType == typeof(ItemInfo) ? ItemList.instance.itemList[int.Parse(arguments[i])]
                : x.ParameterType == typeof(GardenItemInfo) ? BuildingManager.Instance.BuildingPartReferences[int.Parse(arguments[i])].GetGeneralSettings.gardenItemInfo
                : Convert.ChangeType(arguments[i], x.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            object result;
            try { result = method.Invoke(component, values); }
            catch (TargetInvocationException e) { result = e.InnerException.GetType().Name + ": " + e.InnerException.Message; }
            // One frame is run so the call's effects show in the Report that follows.
            Host.Run(Host.FrameTime);
            return result == null ? "called" : result.ToString();
        }

        /// <summary>
        /// Case-insensitive, so "space" gives KeyCode.Space.
        /// </summary>
        static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
        /// <summary>
        /// Always uses a dot as decimal mark, whatever the machine's locale.
        /// </summary>
        static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }
}

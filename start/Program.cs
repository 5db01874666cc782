using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Start
{
    /// <summary>The program's start: boots the host and reads typed commands.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Boot();
            Console.WriteLine("Scene: " + Host.ActiveScene);
            string line;
            while ((line = Console.ReadLine()) != null && !Application.quitRequested)
            {
                string[] p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0) continue;
                try
                {
                    switch (p[0])
                    {
                        case "press": Input.PressKey(Key(p[1])); Host.Run(0.05f); break;
                        case "release": Input.ReleaseKey(Key(p[1])); Host.Run(0.05f); break;
                        case "tap": Host.Tap(Key(p[1])); break;
                        case "mouse": Input.SetAxis("Mouse X", F(p[1])); Input.SetAxis("Mouse Y", F(p[2])); Host.Run(0.05f); break;
                        case "wait": Host.Run(F(p[1])); break;
                        case "click": Console.WriteLine(Host.Click(string.Join(" ", p.Skip(1))) ? "clicked" : "not found"); break;
                        case "scene": Console.WriteLine("Scene: " + Host.ActiveScene); break;
                        case "log": foreach (string l in Host.TakeLog()) Console.WriteLine(l); break;
                        case "quit": return;
                        default: Console.WriteLine("unknown command"); break;
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) { Console.WriteLine("bad command: " + e.Message); }
            }
        }

        static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }
}

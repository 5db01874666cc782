// Stand-in for I2 Localization: terms per language read from Localization.csv beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string current;
        public static event Action OnLocalizeEvent;

        static void Load()
        {
            if (terms != null) return;
            terms = new Dictionary<string, string[]>();
            languages = new List<string> { "English" };
            string path = Path.Combine(AppContext.BaseDirectory, "Localization.csv");
            if (!File.Exists(path)) return;
            string[] lines = File.ReadAllLines(path);
            languages = Split(lines[0]).Skip(1).ToList();
            foreach (string line in lines.Skip(1))
            {
                string[] cells = Split(line);
                if (cells.Length > 1) terms[cells[0]] = cells.Skip(1).ToArray();
            }
        }

        static string[] Split(string line)
        {
            var cells = new List<string>(); var cell = new System.Text.StringBuilder(); bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"') { if (quoted && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; } else quoted = !quoted; }
                else if (c == ',' && !quoted) { cells.Add(cell.ToString()); cell.Clear(); }
                else cell.Append(c);
            }
            cells.Add(cell.ToString());
            return cells.ToArray();
        }

        public static string CurrentLanguage
        {
            get { Load(); return current ?? languages[0]; }
            set
            {
                Load();
                if (!languages.Contains(value) || value == current) return;
                current = value;
                OnLocalizeEvent?.Invoke();
            }
        }

        public static List<string> GetAllLanguages() { Load(); return languages.ToList(); }

        /// <summary>The term in the current language, else the fallback (or the term itself when none is given).</summary>
        public static string GetTranslation_TermIfNull(string Term, string fallbackNullvalue = null)
        {
            Load();
            int i = languages.IndexOf(CurrentLanguage);
            if (Term != null && terms.TryGetValue(Term, out string[] row) && i >= 0 && i < row.Length && row[i] != "") return row[i];
            return fallbackNullvalue ?? Term;
        }
    }

    public class SetLanguage : MonoBehaviour
    {
        public string _Language;
        public void ApplyLanguage() => LocalizationManager.CurrentLanguage = _Language;
    }
}

// Stand-in for I2 Localization's LocalizationManager: terms from Localization.csv next to the program, one column per language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string current;

        public static string CurrentLanguage
        {
            get { Load(); return current; }
            // This only stores the choice; I2 Localization also re-localizes the localized
            // components in the scene when the language changes.
            set { Load(); if (languages.Contains(value)) { current = value; PlayerPrefs.SetString("I2 Language", value); } }
        }

        public static string GetTranslation_TermIfNull(string Term, string fallbackNullvalue = null)
        {
            Load();
            int col = languages.IndexOf(current);
            if (Term != null && col >= 0 && terms.TryGetValue(Term, out string[] row) && col < row.Length && row[col] != "") return row[col];
            return fallbackNullvalue ?? Term;
        }

        static void Load()
        {
            if (terms != null) return;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            // Terms are read from a CSV file beside the program; I2 Localization takes them from
            // its language source assets instead.
            string path = Path.Combine(AppContext.BaseDirectory, "Localization.csv");
            if (File.Exists(path))
            {
                List<List<string>> rows = ParseCsv(File.ReadAllText(path));
                if (rows.Count > 0) languages.AddRange(rows[0].GetRange(1, rows[0].Count - 1));
                for (int i = 1; i < rows.Count; i++)
                    if (rows[i].Count > 1 && rows[i][0] != "") terms[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
            }
            if (languages.Count == 0) languages.Add("English");
            string saved = PlayerPrefs.GetString("I2 Language", "");
            current = languages.Contains(saved) ? saved : languages[0];
        }

        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n') { row.Add(cell.ToString()); cell.Clear(); rows.Add(row); row = new List<string>(); }
                else if (c != '\r') cell.Append(c);
            }
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
            return rows;
        }
    }
}

// Small working replacement for Lean Localization: phrases by name in each language, read from the
// game's translation table (a CSV text: a header "Phrase,<language>,<language>...", then one phrase
// per line); GetTranslationText answers in CurrentLanguage, or the fallback (null) for an unknown name.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        static readonly List<string> s_languages = new List<string>();
        static readonly Dictionary<string, Dictionary<string, string>> s_phrases = new Dictionary<string, Dictionary<string, string>>();
        static string s_current;

        public static string CurrentLanguage
        {
            get { return s_current; }
            set { s_current = value; Debug.Log("Language: " + value); }
        }

        /// <summary>The languages of the loaded tables, in table order.</summary>
        public static string[] Languages { get { return s_languages.ToArray(); } }

        public static string GetTranslationText(string name, string fallback = null, bool replaceTokens = true)
        {
            if (name != null && s_phrases.TryGetValue(name, out Dictionary<string, string> byLanguage)
                && s_current != null && byLanguage.TryGetValue(s_current, out string text))
                return text;
            return fallback;
        }

        /// <summary>Adds the phrases of a translation table.</summary>
        public static void LoadTable(TextAsset table)
        {
            string[] lines = table.text.Replace("\r", "").Split('\n');
            List<string> header = Split(lines[0]);
            for (int c = 1; c < header.Count; c++) if (!s_languages.Contains(header[c])) s_languages.Add(header[c]);
            for (int i = 1; i < lines.Length; i++)
            {
                List<string> cells = Split(lines[i]);
                if (cells.Count < 2 || cells[0].Length == 0) continue;
                if (!s_phrases.TryGetValue(cells[0], out Dictionary<string, string> d)) s_phrases[cells[0]] = d = new Dictionary<string, string>();
                for (int c = 1; c < cells.Count && c < header.Count; c++) d[header[c]] = cells[c];
            }
            if (s_current == null && s_languages.Count > 0) s_current = s_languages[0];
        }

        static List<string> Split(string line)
        {
            List<string> cells = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (ch == '"') { if (quoted && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; } else quoted = !quoted; }
                else if (ch == ',' && !quoted) { cells.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(ch);
            }
            cells.Add(sb.ToString());
            return cells;
        }

        internal static void ResetState() { s_languages.Clear(); s_phrases.Clear(); s_current = null; }
    }
}

// Stand-in of the Lean Localization plug-in: the current language and the translation of a phrase
// name, read from the app's phrase files (Resources/Localization/<Language>.txt, lines "name = text").
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        static string current = Environment.GetEnvironmentVariable("APP_LANGUAGE") ?? "Vietnamese";
        static readonly Dictionary<string, Dictionary<string, string>> phrases = new Dictionary<string, Dictionary<string, string>>();

        public static string CurrentLanguage
        {
            get => current;
            set { current = value; }
        }

        /// <summary>The phrase's text in the current language, or the fallback when the phrase is missing.</summary>
        public static string GetTranslationText(string name, string fallback = null, bool replaceTokens = true)
            => Phrases(current).TryGetValue(name, out var text) ? text : fallback;

        static Dictionary<string, string> Phrases(string language)
        {
            if (phrases.TryGetValue(language, out var d)) return d;
            d = new Dictionary<string, string>();
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", language + ".txt");
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                {
                    var eq = line.IndexOf(" = ", StringComparison.Ordinal);
                    if (eq > 0 && !line.StartsWith("//")) d[line.Substring(0, eq).Trim()] = line.Substring(eq + 3).Replace("\\n", "\n");
                }
            else Debug.LogWarning("No phrase file for " + language);
            return phrases[language] = d;
        }
    }
}

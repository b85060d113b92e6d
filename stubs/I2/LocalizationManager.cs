// Stand-in for I2 Localization: a term translates through the term table, else stays as it is.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static Dictionary<string, string> Terms = new();

        static LocalizationManager()
        {
            Host.Resetting += () => Terms.Clear();
        }

        public static string GetTermTranslation(string term) => Terms.TryGetValue(term, out string text) ? text : term;
    }
}

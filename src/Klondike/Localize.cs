using System.Collections.Generic;
using Google2u;
using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// Texts in the device language: Japanese on a Japanese device, English everywhere else.
    /// </summary>
    public class Localize : UnityUtility.SingletonMonoBehaviour<Localize>
    {
        public string GetLanguage()
        {
            return GetLanguageHeader(Application.systemLanguage);
        }

        /// <summary>The LocalizeRow column of a language.</summary>
        public string GetLanguageHeader(SystemLanguage language)
        {
            return language == SystemLanguage.Japanese ? "ja" : "en";
        }

        /// <summary>An unknown key comes back as itself, so a missing text shows up on screen.</summary>
        public string GetText(string key)
        {
            LocalizeRow row;
            return LocalizeTable.Rows.TryGetValue(key, out row) ? row.GetStringData(GetLanguage()) : key;
        }
    }
}

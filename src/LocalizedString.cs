/*
 * Holds text either as per-language variants from parsed data or as one fixed text, and GetCurrent
 * returns the variant for TextManager.CurrentLanguage.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
    public class LocalizedString
    {
        private Dictionary<TextLangauge, string> mStrings;
        private string mDefaultText;

        public LocalizedString(Dictionary<string, object> data)
        {
            // Keys that fail to parse as a language are skipped, and non-string values are stored
            // as null.
            mStrings = new Dictionary<TextLangauge, string>(data.Count);

            foreach (var entry in data)
            {
                TextLangauge language;
                if (DataParser.TryParseEnum(entry.Key, out language))
                {
                    mStrings[language] = entry.Value as string;
                }
            }
        }

        /// <summary>
        /// Null or empty becomes an empty string; mStrings stays null, so GetCurrent always returns
        /// this text.
        /// </summary>
        public LocalizedString(string defaultText = null)
        {
            this.mDefaultText = defaultText;
            if (string.IsNullOrEmpty(mDefaultText))
            {
                mDefaultText = string.Empty;
            }
        }

        public string GetCurrent()
        {
            if (mStrings == null)
            {
                return mDefaultText;
            }

            // A missing language logs an error and returns a visible marker instead of throwing.
            if (!mStrings.ContainsKey(TextManager.CurrentLanguage))
            {
                Debug.LogError("ErrorAlternative is missing entry for language: " + TextManager.CurrentLanguage);
                return "<MISSING FOR LANGUAGE>";
            }

            return mStrings[TextManager.CurrentLanguage];
        }
    }
}

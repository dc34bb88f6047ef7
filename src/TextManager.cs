/*
 * Holds the texts of the current language, read from one "tag;text" file per language through
 * TextFileLoader, and has TableDataManager load that language's tables. The game starts in English.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
    public class TextManager : MonoBehaviour
    {
        /// <summary>
        /// One text file per TextLangauge, in the enum's order.
        /// </summary>
        [SerializeField] private TextAsset[] mTextData;
        [SerializeField] private TableDataManager mTableDataManager;

        private static TextManager Instance;
        private static Dictionary<string, string> mTexts;
        private static readonly ITextLoader kLoader = new TextFileLoader();

        public static TextLangauge CurrentLanguage { get; private set; }

        private void Awake()
        {
            Instance = this;
            SetLanguage(TextLangauge.English);
        }

        public static void SetLanguage(TextLangauge language)
        {
            CurrentLanguage = language;
            mTexts = kLoader.Load(Instance.mTextData[(int)language].text);
            Instance.mTableDataManager.Load(language);
        }

        /// <summary>
        /// A tag without a text is logged and shown as it is.
        /// </summary>
        public static string Get(string tag)
        {
            string text;
            if (mTexts != null && mTexts.TryGetValue(tag, out text))
            {
                return text;
            }
            Debug.LogWarning("Missing text for tag: " + tag);
            return tag;
        }
    }
}

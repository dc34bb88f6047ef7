/*
 * Shows the text of its tag in the current language on the Text beside it, and again whenever the
 * language changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        [TextTag] [SerializeField] private string mTag;

        private TextLangauge mShownLanguage;

        private void Start()
        {
            Refresh();
        }

        private void Update()
        {
            if (mShownLanguage != TextManager.CurrentLanguage)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            mShownLanguage = TextManager.CurrentLanguage;
            GetComponent<Text>().text = TextManager.Get(mTag);
        }
    }
}

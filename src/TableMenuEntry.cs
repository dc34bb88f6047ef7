/*
 * Holds one table menu label and, when clicked, passes its index to the ScreenInspection it was
 * initialised with.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class TableMenuEntry : MonoBehaviour
    {
        [SerializeField] private Text mText;

        private ScreenInspection mScreen;
        private int mIndex;

        public void Initialize(ScreenInspection screen, int index, string text)
        {
            mScreen = screen;
            mIndex = index;

            mText.text = text;
        }

        public void ButtonClick()
        {
            // Requires Initialize first, because mScreen is only set there.
            mScreen.ButtonTableMenu(mIndex);
        }
    }
}

/*
 * Shows one popup at a time: a text with one or two buttons. Either button hides the popup; the
 * first also calls the callback it was shown with.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class PopupManager : MonoBehaviour
    {
        [SerializeField] private GameObject mPopup;
        [SerializeField] private Text mText;
        [SerializeField] private Text mFirstButtonText;
        [SerializeField] private GameObject mSecondButton;
        [SerializeField] private Text mSecondButtonText;

        /// <summary>
        /// Callback of the popup now shown; null when it has none or has been hidden.
        /// </summary>
        private Action mOnFirst;

        /// <summary>
        /// Set by the last PopupManager to run Awake; the static DisplayPopup overloads use it, so
        /// they can only be called after that Awake.
        /// </summary>
        private static PopupManager Instance;

        /// <summary>
        /// False before any PopupManager has run Awake, because Instance is still null then.
        /// </summary>
        public static bool IsShowing { get { return Instance != null && Instance.mPopup.activeSelf; } }

        private void Awake()
        {
            Instance = this;
            mPopup.SetActive(false);
        }

        public static void DisplayPopup(string text, string button)
        {
            DisplayPopup(text, button, null);
        }

        public static void DisplayPopup(string text, string button, Action callback)
        {
            Instance.Show(text, button, callback, null);
        }

        public static void DisplayPopup(string text, string yes, Action onYes, string no)
        {
            Instance.Show(text, yes, onYes, no);
        }

        private void Show(string text, string first, Action onFirst, string second)
        {
            mText.text = text;
            mFirstButtonText.text = first;
            mOnFirst = onFirst;
            // The one- and three-argument overloads pass null here, which hides the second button
            // and gives a popup with one button.
            mSecondButton.SetActive(second != null);
            mSecondButtonText.text = second ?? string.Empty;
            mPopup.SetActive(true);
        }

        public void ButtonFirst()
        {
            // Copied before ButtonSecond clears mOnFirst, so the callback runs after the popup is
            // hidden and can show a new popup whose callback is not wiped afterwards.
            Action onFirst = mOnFirst;
            ButtonSecond();
            if (onFirst != null)
            {
                onFirst();
            }
        }

        public void ButtonSecond()
        {
            // Dropping the callback here means the second button never calls it.
            mOnFirst = null;
            mPopup.SetActive(false);
        }
    }
}

/*
 * Runs the main menu screen. Refreshing puts the camera into background mode and highlights the
 * marker of the current language. The language buttons switch the text language and update the
 * markers, and Start opens level selection. Escape asks whether to quit the application.
 */
using UnityEngine;

namespace dratetia
{
    public class ScreenMain : ScreenBase
    {
        [SerializeField] private GameObject[] mActiveLanguageMarker;

        public override void RefreshUI()
        {
            base.RefreshUI();
            CameraController.SetMode(CameraController.Mode.Background);
            UpdateLanguageMarker();
        }
        
        private void UpdateLanguageMarker()
        {
            for(int i = 0; i < mActiveLanguageMarker.Length; i++)
            {
                // A marker is active when its array position equals the language's enum value, so
                // the marker order must follow the enum order.
                mActiveLanguageMarker[i].SetActive(i == (int)TextManager.CurrentLanguage);
            }
        }

        public void ButtonStart()
        {
            UIManager.Open(UILocation.LevelSelect);
        }

        public void ButtonLanguageEnglish()
        {
            ChangeLanguage(TextLangauge.English);
        }

        public void ButtonLanguageGerman()
        {
            ChangeLanguage(TextLangauge.German);
        }

        public void ButtonLanguageFrench()
        {
            ChangeLanguage(TextLangauge.French);
        }

        public void ButtonLanguageHungarian()
        {
            ChangeLanguage(TextLangauge.Hungarian);
        }

        private void ChangeLanguage(TextLangauge language)
        {
            TextManager.SetLanguage(language);
            UpdateLanguageMarker();
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                ShowExitPopup();
            }
        }

        /// <summary>
        /// Does nothing while another popup is open, so repeated Escape presses do not stack quit
        /// prompts.
        /// </summary>
        private void ShowExitPopup()
        {
            if(PopupManager.IsShowing)
            {
                return;
            }
            PopupManager.DisplayPopup(TextManager.Get("Popup_ExitGame"), TextManager.Get("Popup_Yes"), () => { Application.Quit(); }, TextManager.Get("Popup_No"));
        }
    }
}

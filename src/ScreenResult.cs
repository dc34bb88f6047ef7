/*
 * Shows the outcome of a finished scenario. Begin stores the scenario in a static field and opens
 * the result screen, and RefreshUI then scores it, reports the result to ScenarioManager and
 * starts a coroutine. The coroutine reveals found errors one after another, fills stars with sound
 * and particles, shows a rating text and finally slides in the navigation buttons. The Next button
 * appears only when at least one star was earned. Next, repeat and main-menu buttons restart
 * scenarios or leave through the inspection controller.
 */
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

namespace dratetia
{
    public class ScreenResult : ScreenBase
    {
        /// <summary>
        /// Pairs a score category with the UI text that displays it.
        /// </summary>
        [Serializable]
        public class ErrorTextEntry
        {
            public ScoreBasisType mErrorType;
            public Text mText;
        }

        [SerializeField] private Text mResultText;

        [Header("Stars")]
        [SerializeField] private Image[] mStarImages;
        [SerializeField] private ParticleSystem[] mStarParticles;
        [SerializeField] private Sprite mStarEmpty;
        [SerializeField] private Sprite mStarFill;
        [SerializeField] private SoundSystem.Sound mStarSound;

        [Header("Found Errors")]
        [SerializeField] private ResultFoundError[] mFoundErrors;

        [Header("Navigation")]
        [SerializeField] private Button mNextButton;
        [SerializeField] private UISlideElement[] mNavigationButtons;

        private string[] mDisplayErrors;

        /// <summary>
        /// Static, so it is set before the screen opens and stays until the next Begin.
        /// </summary>
        private static Scenario mScenario;

        public static void Begin(Scenario scenario)
        {
            mScenario = scenario;
            UIManager.Open(UILocation.Result);
        }

        public override void RefreshUI()
        {
            // Stars are reset before the null check, so with no scenario the screen shows empty
            // stars and nothing else.
            Clear();
            if (mScenario == null)
            {
                return;
            }

            ScoreResult result = ScoreCalculator.Calculate(mScenario);
            ScenarioManager.ReportResult(result);
            mNextButton.gameObject.SetActive(result.StarCount > 0);
            mDisplayErrors = result.FoundErrors.ToArray();
            StartCoroutine(ResultRoutine(result));
        }

        private void Clear()
        {
            for (int i = 0; i < mStarImages.Length; i++)
            {
                mStarImages[i].sprite = mStarEmpty;
            }
        }

        private IEnumerator ResultRoutine(ScoreResult result)
        {
            for (int i = 0; i < mFoundErrors.Length; i++)
            {
                mFoundErrors[i].Hide();
                // Only as many rows as there are found errors are enabled. Errors beyond the
                // number of rows are never displayed.
                mFoundErrors[i].gameObject.SetActive(i < mDisplayErrors.Length);
            }
            mResultText.text = string.Empty;

            yield return new WaitForSeconds(0.5f);


            for (int i = 0; i < mDisplayErrors.Length && i < mFoundErrors.Length; i++)
            {
                // Each error row runs its Show routine to completion before the next one starts.
                yield return mFoundErrors[i].Show(mDisplayErrors[i]);
            }

            yield return new WaitForSeconds(0.5f);

            // Stars fill one by one, 0.33 seconds apart. A star without a matching particle system
            // still fills and plays the sound.
            for (int i = 0; i < result.StarCount; i++)
            {
                mStarImages[i].sprite = mStarFill;
                if (i < mStarParticles.Length)
                {
                    mStarParticles[i].Play();
                }
                mStarSound.Play();
                yield return new WaitForSeconds(0.33f);

            }
            // The rating key is built from the count, so 2 stars reads "Result_Stars2".
            mResultText.text = TextManager.Get("Result_Stars" + result.StarCount);

            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < mNavigationButtons.Length; i++)
            {
                mNavigationButtons[i].BeginMoveIn();
            }
        }

        private string GetScoreBasisText(ScoreBasisType scoreBasis, int count)
        {
            string text = string.Empty;
            // Correct returns just its label, with no count or score.
            if (scoreBasis == ScoreBasisType.Correct)
            {
                text += TextManager.Get("Result_Correct");
                return text;
            }

            switch (scoreBasis)
            {
                case ScoreBasisType.FalseReport:
                    text += TextManager.Get("Result_Error_FalseReport");
                    break;
                case ScoreBasisType.MissedReport:
                    text += TextManager.Get("Result_Error_MissedReport");
                    break;
                case ScoreBasisType.MissedErrorLow:
                    text += TextManager.Get("Result_Error_MissedErrorLow");
                    break;
                case ScoreBasisType.MissedErrorMedium:
                    text += TextManager.Get("Result_Error_MissedErrorMedium");
                    break;
                case ScoreBasisType.MissedErrorHigh:
                    text += TextManager.Get("Result_Error_MissedErrorHigh");
                    break;
                case ScoreBasisType.WrongErrorLow:
                    text += TextManager.Get("Result_Error_WrongErrorLow");
                    break;
                case ScoreBasisType.WrongErrorMedium:
                    text += TextManager.Get("Result_Error_WrongErrorMedium");
                    break;
                case ScoreBasisType.WrongErrorHigh:
                    text += TextManager.Get("Result_Error_WrongErrorHigh");
                    break;
                default:
                    Debug.LogError("Unhandled ErrorType: " + scoreBasis);
                    break;
            }

            // Correct has already returned, so the multiplier here is always -1. A score of 10
            // with count 3 appends " x3: -30". An unhandled type still gets this suffix after the
            // logged error.
            text += " x" + (count) + ": " + (ScoreCalculator.GetScore(scoreBasis) * count * (scoreBasis != ScoreBasisType.Correct ? -1 : 1));
            return text;
        }

        private Color SetAlpha(Color color, float a)
        {
            color.a = a;
            return color;
        }

        public void ButtonError(ScoreBasisType errorType)
        {
            // Keys come from the enum name, for example "Popup_FalseReport_Title".
            string title = TextManager.Get("Popup_" + errorType + "_Title");
            string body = TextManager.Get("Popup_" + errorType + "_Body");
            string text = "<color=#000000>" + title + "</color>\n" + body;
            PopupManager.DisplayPopup(text, TextManager.Get("Popup_OK"));
        }

        public void ButtonNext()
        {
            // After the last scenario there is no next one, so the button goes back to the main
            // menu instead.
            if (ScenarioManager.CurrentScenarioIndex + 1 >= ScenarioManager.ScenarioCount)
            {
                ButtonMainMenu();
            }
            else
            {
                InspectionModeController.BeginScenario(ScenarioManager.CurrentScenarioIndex + 1);
            }
        }

        public void ButtonRepeat()
        {
            InspectionModeController.BeginScenario(ScenarioManager.CurrentScenarioIndex);
        }

        public void ButtonMainMenu()
        {
            UIManager.Open(UILocation.Main);
            InspectionModeController.Clear();
        }
    }
}

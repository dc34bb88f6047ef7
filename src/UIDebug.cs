/*
 * Shows the most recently logged string in a Text that starts hidden. Holding Escape for three
 * seconds toggles its visibility. The static Log forwards to the instance that woke last and does
 * nothing when no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    /// <summary>
    /// A simple in-game console that displays logged text on screen
    /// </summary>
    public class UIDebug : MonoBehaviour
    {
        //==============
        // Variables
        //==============
        [SerializeField] private Text mText;

        private float mHoldTimer;

        //===============
        // Static stuff
        //===============
        private static UIDebug Instance;
        //---------------
        // Methods
        //---------------
        private void Awake()
        {
            Instance = this;
            mText.enabled = false;
        }

        public static void Log(string text)
        {
            if (Instance != null)
            {
                Instance.LLog(text);
            }
        }
        private void LLog(string text)
        {
            // Each call replaces the previous text instead of appending to it.
            mText.text = text;
        }

        //---------------
        // Ticks
        //---------------
        private void Update()
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                mHoldTimer += Time.deltaTime;
                // The timer resets when Escape is released and after each toggle. Holding the key
                // keeps flipping the text every three seconds.
                if (mHoldTimer >= 3)
                {
                    mText.enabled = !mText.enabled;
                    mHoldTimer = 0;
                }
            }
            else
            {
                mHoldTimer = 0;
            }
        }

    }
}

/*
 * One selectable error row that reads and writes the flag at its index in the shared
 * ScenarioInspectable's InputErrors array. Its color shows the state, and its sound plays only
 * when the row turns on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class UIErrorAlternative : MonoBehaviour
    {
        //==============
        // Variables
        //==============
        // Editor
        [SerializeField] private Text mText;

        [SerializeField] private Image mButtonImage;
        [SerializeField] private Color mOffColor;
        [SerializeField] private Color mOnColor;

        [SerializeField] private SoundSystem.Sound mToggleOnSound;

        // Private
        private ScenarioInspectable mData;
        private int mIndex;

        //===========
        // Methods
        //===========
        public void Initialize(string text, ScenarioInspectable data, int index)
        {
            mText.text = text;
            this.mData = data;
            this.mIndex = index;

            // The starting state comes from the stored data, so reopening an item restores the
            // earlier picks.
            SetOn(mData.InputErrors[mIndex]);
        }

        public void SetOn(bool isOn)
        {
            IsOn = isOn;

            mButtonImage.color = IsOn ? mOnColor : mOffColor;
            // Every SetOn call writes back at once, including calls from the panel when correct is
            // chosen.
            mData.InputErrors[mIndex] = IsOn;
        }

        //--------------
        // Props
        //--------------
        public bool IsOn { get; private set; }

        //--------------
        // Actions
        //--------------
        public void ButtonClick()
        {
            SetOn(!IsOn);
            if (IsOn)
            {
                mToggleOnSound.Play();
            }
        }
    }
}

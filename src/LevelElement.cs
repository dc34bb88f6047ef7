/*
 * Sets up one level button in the level selection. Initialize stores the click callback and index,
 * then switches the lock symbol, number, faded graphics and star sprites between locked and
 * unlocked looks. InitializeEmpty hides the element for unused slots. ButtonClick reports the
 * stored index back to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class LevelElement : MonoBehaviour
    {
        [SerializeField] private GameObject[] mRootObjects;
        [SerializeField] private Button mButton;
        [SerializeField] private Text mLevelText;
        [SerializeField] private Image mLockSymbol;
        [SerializeField] private Graphic[] mFadeOnLock;
        [SerializeField] private Image[] mStars;
        [SerializeField] private Sprite mStarFill;
        [SerializeField] private Color mStarFillColor;
        [SerializeField] private Sprite mStarEmpty;
        [SerializeField] private Color mStarEmptyColor;

        private Action<int> mOnClick;
        private int mIndex;
        private bool mIsLocked;

        public void Initialize(Action<int> onClick, int index, bool isLocked, int starCount)
        {
            mOnClick = onClick;
            mIndex = index;

            // Locked levels cannot be clicked and show the lock symbol instead of the number.
            mButton.interactable = isLocked == false;
            mLockSymbol.enabled = isLocked;
            mLevelText.enabled = isLocked == false;

            // Indices start at 0 but are shown starting at 1.
            mLevelText.text = (index+1).ToString();

            if (isLocked == true)
            {
                for (int i = 0; i < mFadeOnLock.Length; i++)
                {
                    Color color = mFadeOnLock[i].color;
                    // Only the alpha is halved; the colour itself is kept.
                    color.a *= 0.5f;
                    mFadeOnLock[i].color = color;
                }
            }

            // -1 hides all stars for locked levels.
            SetStarCount(isLocked ? -1 : starCount);
        }

        public void InitializeEmpty()
        {
            for (int i = 0; i < mRootObjects.Length; i++)
            {
                mRootObjects[i].SetActive(false);
            }
        }

        private void SetStarCount(int starCount)
        {
            for (int i = 0; i < mStars.Length; i++)
            {
                // Example: starCount 2 with three star images fills the first two and leaves the
                // third empty.
                mStars[i].enabled = starCount >= 0;
                mStars[i].sprite = i < starCount ? mStarFill : mStarEmpty;
                mStars[i].color = i < starCount ? mStarFillColor : mStarEmptyColor;
            }
        }

        public void ButtonClick()
        {
            // Before Initialize has run, clicks do nothing.
            if (mOnClick != null)
                mOnClick(mIndex);
        }
    }
}

/*
 * Colours one table cell, places it at a vertical offset from its parent's top and returns the
 * width its text needs plus the frame padding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class InfoTableEntry : MonoBehaviour
    {
        [SerializeField] private RectTransform mRectTransform;
        [SerializeField] private Image mFrame;
        [SerializeField] private Text mText;

        public RectTransform MyRectTransform { get { return mRectTransform; } }

        /// <summary>
        /// Builds lines in a vertical table and returns needed width
        /// </summary>
        public float Initialize(Color frameColor, Color textColor, float x, float height, string text)
        {
            mFrame.color = frameColor;
            mText.color = textColor;

            //Sadly text resizing is ungodly annoying
            TextGenerationSettings settings = mText.GetGenerationSettings(new Vector2(10000, height));
            float textWidth = mText.cachedTextGeneratorForLayout.GetPreferredWidth(text, settings);

            // The padding is whatever the frame is wider than the text area, kept so that the
            // returned width fits the whole frame.
            float padding = (mFrame.rectTransform.sizeDelta.x - mText.rectTransform.sizeDelta.x);

            mText.text = string.IsNullOrEmpty(text) ? string.Empty : text;

            // Here x is used as the inset from the parent's top edge, which stacks cells
            // vertically.
            mRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, x, height);

            return textWidth + padding;
        }
    }
}

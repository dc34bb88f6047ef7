/*
 * Shows one found-error line by typing the text out, then revealing a check mark and playing a
 * sound. Show returns the coroutine so that a caller can yield on it and reveal lines one after
 * another.
 */
using SoundSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class ResultFoundError : MonoBehaviour
    {
        [SerializeField] private Text mText;
        [SerializeField] private Image mCheckMark;
        [SerializeField] private Sound mCheckSound;

        public void Hide()
        {
            mText.enabled = false;
            mCheckMark.enabled = false;
        }

        public Coroutine Show(string text)
        {
            return StartCoroutine(AnimationRoutine(text));
        }

        private IEnumerator AnimationRoutine(string text)
        {
            mText.text = string.Empty;
            mText.enabled = true;

            float timer = 0;
            // At speed 7 the typing takes about one seventh of a second.
            float speed = 7;

            while (timer < 1)
            {
                timer += Time.deltaTime * speed;

                // Lerp clamps timer to 1, so the substring length never exceeds the text.
                mText.text = text.Substring(0, Mathf.RoundToInt(Mathf.Lerp(0, text.Length, timer)));

                yield return null;
            }

            // Ensures the full text shows even if the last frame rounded down.
            mText.text = text;

            yield return new WaitForSeconds(0.15f);

            mCheckMark.enabled = true;
            mCheckSound.Play();
        }
    }
}

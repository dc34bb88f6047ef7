/*
 * Slides its RectTransform between an out and an in position along the curve of its MoveType. A
 * move toward the side it already moves to goes on undisturbed. Hidden, it is back out.
 */
using UnityEngine;

namespace dratetia
{
    [RequireComponent(typeof(RectTransform))]
    public class UISlideElement : MonoBehaviour
    {
        [SerializeField] private Vector2 mInPosition;
        [SerializeField] private Vector2 mOutPosition;
        [SerializeField] private MoveType mMoveType = MoveType.Ease;
        [SerializeField] private float mDuration = 0.3f;

        private Vector2 mFrom;
        private float mTimer = 1f;

        public bool IsIn { get; private set; }
        public bool IsDone { get { return mTimer >= 1f; } }

        public void BeginMoveIn()
        {
            BeginMove(true);
        }

        public void BeginMoveOut()
        {
            BeginMove(false);
        }

        private void BeginMove(bool moveIn)
        {
            if (IsIn == moveIn)
            {
                return;
            }
            IsIn = moveIn;
            mFrom = GetComponent<RectTransform>().anchoredPosition;
            mTimer = 0f;
        }

        private void OnDisable()
        {
            IsIn = false;
            mTimer = 1f;
            GetComponent<RectTransform>().anchoredPosition = mOutPosition;
        }

        private void Update()
        {
            if (IsDone)
            {
                return;
            }
            mTimer = Mathf.Min(1f, mTimer + Time.deltaTime / mDuration);
            Vector2 to = IsIn ? mInPosition : mOutPosition;
            GetComponent<RectTransform>().anchoredPosition = mFrom + (to - mFrom) * Evaluate(mTimer);
        }

        private float Evaluate(float t)
        {
            switch (mMoveType)
            {
                case MoveType.Boing:
                    // Overshoots the target a little and settles back on it.
                    float s = t - 1f;
                    return 1f + s * s * (2.7f * s + 1.7f);
                case MoveType.Ease:
                    return t * t * (3f - 2f * t);
                default:
                    return t;
            }
        }
    }
}

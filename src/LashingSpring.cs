/*
 * Spring lashing placed at one end of the cargo; the builder passes slot 0 or 1, which maps to
 * ±half Size.z. It stretches its parts across the cargo width, turns the anchors about the
 * vertical axis by the scenario angle and lengthens them by a height-derived strap. It does not
 * count as a top lashing.
 */
using UnityEngine;

namespace dratetia
{
    public class LashingSpring : Lashing
    {
        [SerializeField]
        private Transform[] mXScale = null;
        [SerializeField]
        private Transform[] mXOffset = null;
        [SerializeField]
        private Transform[] mAnchor = null;
        [SerializeField]
        private Transform[] mAnchorSize = null;

        public override bool IsOnTop
        {
            get { return false; }
        }

        protected override void BuildGraphics(ScenarioCargo cargo, float position)
        {
            float pos = Mathf.Lerp(-cargo.Size.z, cargo.Size.z, position) * 0.5f;
            transform.localPosition = cargo.Position + new Vector3(0f, cargo.Size.y, pos);

            for (int i = 0; i < mXScale.Length; i++)
            {
                Vector3 size = mXScale[i].localScale;
                size.x *= cargo.Size.x;
                mXScale[i].localScale = size;
            }

            for (int i = 0; i < mXOffset.Length; i++)
            {
                Vector3 localPosition = mXOffset[i].localPosition;
                localPosition.x *= cargo.Size.x;
                mXOffset[i].localPosition = localPosition;
            }

            // Overwrites the shared data's angle with its complement, for example 30 becomes 60.
            // Building the same Scenario again flips it back to 30. The rotation below still uses
            // the original value.
            int angle = LashingData.Angle;
            LashingData.SetAngle(90 - angle);

            // For height 1 and an original angle of 30, the length is 1 / sin 60° ≈ 1.155, and
            // 1.055 after the 0.1 trim.
            float strapLength = CalculateLengthFromAngle(cargo, LashingData.Angle);

            strapLength -= 0.1f;

            Quaternion rotation = Quaternion.Euler(0f, -angle, 0f);

            for (int i = 0; i < mAnchor.Length; i++)
            {
                mAnchor[i].localRotation *= rotation;
            }

            for (int i = 0; i < mAnchorSize.Length; i++)
            {
                Vector3 size = mAnchorSize[i].localScale;
                size.z *= strapLength;
                mAnchorSize[i].localScale = size;
            }
        }
    }
}

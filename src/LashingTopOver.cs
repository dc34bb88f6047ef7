/*
 * Top-over strap that crosses the cargo top at its slot position. The centre strap stretches to
 * the cargo width, and the side pieces move outward with it. Edge protectors appear when the
 * correct answers call for them, and the side straps angle down to the floor edge with a length
 * derived from the height. The data angle is raised to at least the angle that reaches the floor
 * edge.
 */
using UnityEngine;

namespace dratetia
{
    public class LashingTopOver : Lashing
    {
        [SerializeField]
        private Transform mCenterStrap = null;
        [SerializeField]
        private Transform[] mXOffset = null;
        [SerializeField]
        private Transform[] mXOffsetFollow = null;
        [SerializeField]
        private Transform[] mSideAnchors = null;
        [SerializeField]
        private Transform[] mSideSizeAnchors = null;
        [SerializeField]
        private GameObject[] mEdgeProtectors = null;
        [SerializeField]
        private bool mUseWideEdgeProtectors = false;

        public override bool IsOnTop
        {
            get { return true; }
        }

        protected override void BuildGraphics(ScenarioCargo cargo, float position)
        {
            // Same slot mapping as the loop, ±0.4 × Size.z.
            float pos = Mathf.Lerp(-cargo.Size.z, cargo.Size.z, position) * 0.4f;
            transform.localPosition = cargo.Position + new Vector3(0f, cargo.Size.y, pos);

            Vector3 strapSize = mCenterStrap.localScale;
            strapSize.x *= cargo.Size.x;
            mCenterStrap.localScale = strapSize;

            // Records how far each offset part moved so the follow part with the same index moves
            // by the same amount; an offset of 0.5 at width 1.2 becomes 0.6, which gives 0.1.
            // Unpaired entries are ignored.
            float[] addition = new float[mXOffset.Length];
            for (int i = 0; i < mXOffset.Length; i++)
            {
                Vector3 localPosition = mXOffset[i].localPosition;
                localPosition.x *= cargo.Size.x;
                addition[i] = localPosition.x - mXOffset[i].localPosition.x;
                mXOffset[i].localPosition = localPosition;
            }

            for (int i = 0; i < addition.Length && i < mXOffsetFollow.Length; i++)
            {
                Vector3 localPosition = mXOffsetFollow[i].localPosition;
                localPosition.x += addition[i];
                mXOffsetFollow[i].localPosition = localPosition;
            }

            // Protectors show only if every error's correct alternative has edge protection; with
            // no errors they show.
            bool hasEdgeProtection = CheckHasEdgeProtection();

            for (int i = 0; i < mEdgeProtectors.Length; i++)
            {
                mEdgeProtectors[i].SetActive(hasEdgeProtection);
            }

            // Wide protectors span the cargo's z size and are shifted by -pos along z, undoing the
            // strap's slot offset.
            if (mUseWideEdgeProtectors)
            {
                for (int i = 0; i < mEdgeProtectors.Length; i++)
                {
                    Transform edgeProtector = mEdgeProtectors[i].transform;

                    Vector3 size = edgeProtector.localScale;
                    size.x = cargo.Size.z;
                    edgeProtector.localScale = size;

                    edgeProtector.localPosition += Vector3.forward * -pos;
                }
            }

            // The strap can't be shallower than the edge angle, and negative means unset; data of
            // 10° against a minimum of 46.5° uses 46.5°.
            float minAngle = CalculateAngleToEdge(cargo);
            float angle = LashingData.Angle;

            if (angle < 0f || angle < minAngle)
            {
                angle = minAngle;
            }

            Quaternion rotation = Quaternion.Euler(angle, 0, 0);

            float strapLength = CalculateLengthFromAngle(cargo, angle);
            strapLength += kStrapLengthExtra;

            for (int i = 0; i < mSideAnchors.Length; i++)
            {
                mSideAnchors[i].localRotation *= rotation;
            }

            for (int i = 0; i < mSideSizeAnchors.Length; i++)
            {
                Vector3 size = mSideSizeAnchors[i].localScale;
                size.z *= strapLength;
                mSideSizeAnchors[i].localScale = size;
            }
        }

        /// <summary>
        /// Each correct alternative must be a LashingErrorAlternative, because the as-cast result
        /// is used directly.
        /// </summary>
        private bool CheckHasEdgeProtection()
        {
            for (int i = 0; i < LashingData.Errors.Length; i++)
            {
                LashingErrorAlternative correctAlternative = LashingData.Errors[i].CorrectAlternative as LashingErrorAlternative;

                if (!correctAlternative.HasEdgeProtection)
                {
                    return false;
                }
            }

            return true;
        }
    }
}

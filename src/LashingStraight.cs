/*
 * Straight lashing from an anchor point on the cargo to the floor edge, or to the centre line for
 * centred anchors. The anchor offset comes from StraightPosition, and the horizontal reach comes
 * from the anchor height and the angle. The anchor is then pointed at the target and scaled to the
 * distance. Cross lashings aim at the opposite edge.
 */
using UnityEngine;

namespace dratetia
{
    public class LashingStraight : Lashing
    {
        [SerializeField]
        private Transform mAnchor = null;
        [SerializeField]
        private Transform mSize = null;
        [SerializeField]
        private bool mIsCross = false;
        [SerializeField]
        private float mCrossZOffsetMultiplier = 0.5f;

        protected override void BuildGraphics(ScenarioCargo cargo, float position)
        {
            transform.localPosition = cargo.Position;
            transform.localRotation = Quaternion.identity;
            mAnchor.localPosition = LashingData.StraightPosition;

            Vector3 anchorPos = cargo.Position + mAnchor.localPosition;

            // The sign of x picks the floor edge, inverted for cross lashings, and the sign of z
            // picks forward or back; Mathf.Sign returns 1 for 0.
            float Xmul = Mathf.Sign(LashingData.StraightPosition.x) * (mIsCross ? -1f : 1f);
            float Zmul = Mathf.Sign(LashingData.StraightPosition.z);

            bool isCenter = Mathf.Approximately(LashingData.StraightPosition.x, 0f);

            // A negative angle is treated as unset and replaced with 45 in the shared data.
            if (LashingData.Angle < 0)
            {
                LashingData.SetAngle(45);
            }

            float height = cargo.Position.y + LashingData.StraightPosition.y;
            float distZ = CalculateZDistance(LashingData.Angle, height);

            Vector3 target = Vector3.zero;

            // Negative only when the ray misses the floor and returns -1; the reach then falls
            // back to the anchor height, scaled for cross lashings.
            if (distZ < 0f)
            {
                target.z = anchorPos.z + anchorPos.y * Zmul * (mIsCross ? mCrossZOffsetMultiplier : 1f);
            }
            else
            {
                target.z = anchorPos.z + distZ * Zmul;
            }

            // Centred anchors aim at x = 0 and the others at the floor edge, ±1.45.
            target.x = (isCenter ? 0f : Xmul * kFloorHalfWidth);

            Vector3 dist = target - anchorPos;

            // Gives the strap an up hint toward its own side, so its roll stays consistent on each
            // side.
            Vector3 normal = Vector3.right * Xmul;

            mAnchor.localRotation = Quaternion.LookRotation(dist, normal);

            // Adjust length.
            Vector3 size = mSize.localScale;
            size.z = dist.magnitude + kStrapLengthExtra;
            mSize.localScale = size;
        }

        /// <summary>
        /// Casts from the given height, tilted down by the angle in the x-y plane, onto the floor
        /// plane and returns the horizontal reach, h / tan(angle). Height 1 gives 1 at 45° and 1.73
        /// at 30°. Returns -1 when the ray misses the plane, as it does at 0° or at upward angles.
        /// </summary>
        private float CalculateZDistance(float angle, float height)
        {
            Vector3 p1 = Vector3.up * height;

            Vector3 direction = Quaternion.Euler(0f, 0f, -angle) * Vector3.right;
            Plane plane = new Plane(Vector3.up, Vector3.zero);

            Ray ray = new Ray(Vector3.up * height, direction);

            float distance;
            if (plane.Raycast(ray, out distance))
            {
                Vector3 target = p1 + direction * distance;

                return target.x;
            }

            return -1;
        }
    }
}

/*
 * Loop lashing that sits on the cargo top at its slot position along z. It stretches its parts to
 * the cargo's width and height, tilts the anchors down to the floor edge and lengthens them to the
 * matching strap length. It counts as a top lashing for spacing.
 */
using UnityEngine;

namespace dratetia
{
    public class LashingLoop : Lashing
    {
        [Header("Loop")]
        [SerializeField]
        private Transform[] mXScale = null;
        [SerializeField]
        private Transform[] mXOffset = null;
        [SerializeField]
        private Transform[] mYScale = null;
        [SerializeField]
        private Transform[] mAnchor = null;
        [SerializeField]
        private Transform[] mAnchorSize = null;

        public override bool IsOnTop
        {
            get { return true; }
        }

        protected override void BuildGraphics(ScenarioCargo cargo, float position)
        {
            // Maps the slot into ±0.4 × Size.z; with Size.z 2 and slot 0.2, Lerp gives -1.2 and
            // the offset is -0.48.
            float pos = Mathf.Lerp(-cargo.Size.z, cargo.Size.z, position) * 0.4f;
            transform.localPosition = cargo.Position + new Vector3(0f, cargo.Size.y, pos);

            // Scales multiply the prefab's existing values, so BuildGraphics must run only once
            // per instance.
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

            for (int i = 0; i < mYScale.Length; i++)
            {
                Vector3 size = mYScale[i].localScale;
                // The cargo height drives the local z scale of these parts.
                size.z *= cargo.Size.y;
                mYScale[i].localScale = size;
            }

            // The angle reaches exactly to the floor edge, and kStrapLengthExtra adds a small
            // overlap at the ends.
            float angle = CalculateAngleToEdge(cargo);
            float strapLength = CalculateLengthFromAngle(cargo, angle);

            strapLength += kStrapLengthExtra;

            Quaternion rotation = Quaternion.Euler(angle, 0f, 0f);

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

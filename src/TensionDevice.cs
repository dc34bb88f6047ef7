/*
 * Fits a tension device onto the far end of a strap root. It links the device's collider to the
 * owning lashing, aims the device back along the strap and shortens the strap by the device
 * length, so the strap stops where the device begins.
 */
using UnityEngine;

namespace dratetia
{
    public class TensionDevice : MonoBehaviour
    {
        [SerializeField]
        private Transform mRoot = null;
        [SerializeField]
        private InspectionCollider mCollider = null;
        [SerializeField]
        private Renderer[] mRenderers = null;
        [SerializeField]
        private bool mUseWorldUp = false;
        [SerializeField]
        private float mDeviceLength = 0.5f;

        public Renderer[] RenderersToFlash { get { return mRenderers; } }

        public void Initialize(Inspectable inspectable, Transform strapRoot)
        {
            mCollider.Initialize(inspectable);

            // Set the root position to end of the strap.
            mRoot.position = strapRoot.position + strapRoot.forward * strapRoot.localScale.z;

            // Points the device back toward the strap's start. Its up axis is world forward,
            // signed by which z side it sits on, unless world up is chosen.
            Vector3 direction = strapRoot.position - mRoot.position;

            Vector3 up = Mathf.Sign(mRoot.position.z) * Vector3.forward;

            if (mUseWorldUp)
            {
                up = Vector3.up;
            }

            mRoot.rotation = Quaternion.LookRotation(direction, up);

            // The strap's length is its local z scale, as the lashings set it, so a 3.2 strap
            // becomes 2.7. This happens after positioning, so the device keeps the original end.
            Vector3 scale = strapRoot.localScale;
            scale.z -= mDeviceLength;
            strapRoot.localScale = scale;
        }
    }
}

/*
 * Base for lashing models. Initialize stores the scenario data and sprite, lets the subclass shape
 * its geometry through BuildGraphics, then adds one tension device per tension root and registers
 * its renderers for flashing, and finally sets up the inspectable. The helpers derive strap angle
 * and length from the cargo's position, size and the floor half-width. The order matters because
 * each tension device reads and shortens a strap root's scale that BuildGraphics has already set.
 */
using UnityEngine;

namespace dratetia
{
    public abstract class Lashing : Inspectable
    {
        [SerializeField]
        private TensionDevice mTensionDevicePrefab = null;
        [SerializeField]
        private Transform[] mTensionRoots = null;

        /// <summary>
        /// The floor is treated as 2.9 wide and centred on x = 0, so its edges lie at ±1.45.
        /// </summary>
        protected const float kFloorWidth = 2.9f;
        protected const float kFloorHalfWidth = 1.45f;

        protected const float kStrapLengthExtra = 0.025f;

        public ScenarioLashing LashingData
        {
            get;
            private set;
        }

        public Sprite UISprite
        {
            get;
            private set;
        }

        public override ScenarioInspectable InspectionData
        {
            get { return LashingData; }
        }

        public virtual bool IsOnTop
        {
            get { return false; }
        }

        public void Initialize(ScenarioLashing data, ScenarioCargo cargo, float position, Sprite uiSprite)
        {
            LashingData = data;
            UISprite = uiSprite;

            BuildGraphics(cargo, position);

            // Each device trims its strap root's z scale, so this must run after BuildGraphics has
            // sized the straps.
            if (mTensionDevicePrefab != null && mTensionRoots != null && mTensionRoots.Length > 0)
            {
                Transform root = transform;

                for (int i = 0; i < mTensionRoots.Length; i++)
                {
                    TensionDevice tension = GameObject.Instantiate(mTensionDevicePrefab, root);
                    tension.Initialize(this, mTensionRoots[i]);

                    mFlashMaterial.AddRenderers(tension.RenderersToFlash);
                }
            }

            InitializeInspectable();
        }

        protected abstract void BuildGraphics(ScenarioCargo cargo, float position);

        /// <summary>
        /// Uses the cargo top height as the opposite side and the gap from the cargo's right side
        /// to the floor edge as the adjacent side. A cargo at x 0, width 1 and top 1 gives aside
        /// 0.95 and an angle of 46.5° above the floor.
        /// </summary>
        protected float CalculateAngleToEdge(ScenarioCargo cargo)
        {
            float height = cargo.Position.y + cargo.Size.y;
            float aside = kFloorHalfWidth - (cargo.Position.x + cargo.Size.x * 0.5f);

            float angle = Mathf.Atan2(height, aside);
            angle *= Mathf.Rad2Deg;

            return angle;
        }

        /// <summary>
        /// Length is height / sin(angle); at 46.5° and height 1 this gives about 1.38, and an angle
        /// of 0 divides by zero.
        /// </summary>
        protected float CalculateLengthFromAngle(ScenarioCargo cargo, float angle)
        {
            float height = cargo.Position.y + cargo.Size.y;
            return height / Mathf.Sin(angle * Mathf.Deg2Rad);
        }
    }
}

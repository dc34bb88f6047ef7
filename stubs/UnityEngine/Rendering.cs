// Stand-in for Unity's camera, renderers, assets and physics queries: nothing is drawn; the camera
// projects points, and Physics.Raycast finds the nearest box collider of an active object.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] float mFieldOfView = 60f;
        [SerializeField] float mNearClipPlane = 0.3f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float HalfHeight { get { return Mathf.Tan(mFieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>x and y from 0 to 1 across the view, z the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight * local.z;
            return new Vector3(0.5f + 0.5f * local.x / (h * aspect), 0.5f + 0.5f * local.y / h, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (position.x / Screen.width * 2f - 1f) * HalfHeight * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * HalfHeight;
            Vector3 direction = transform.rotation * new Vector3(x, y, 1f);
            return new Ray(transform.position + direction * mNearClipPlane, direction);
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// This never returns null and makes a new object on each call, while Unity's Shader.Find
        /// returns null for a name it can't find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();

        /// <summary>
        /// The shader argument is ignored here, while Unity's Material keeps it as its shader.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            mColors = new Dictionary<string, Color>(source.mColors);
            mainTextureScale = source.mainTextureScale;
        }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Color GetColor(string propertyName) { return mColors.TryGetValue(propertyName, out var c) ? c : Color.black; }
        public void SetColor(string propertyName, Color value) { mColors[propertyName] = value; }
        /// <summary>
        /// This does nothing here, while Unity turns on the shader keyword for this material.
        /// </summary>
        public void EnableKeyword(string keyword) { }
    }

    public class Renderer : Component
    {
        [SerializeField] Material mSharedMaterial;
        bool mOwnsMaterial;

        public Material sharedMaterial { get { return mSharedMaterial; } set { mSharedMaterial = value; mOwnsMaterial = false; } }

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!mOwnsMaterial && mSharedMaterial != null)
                {
                    mSharedMaterial = new Material(mSharedMaterial) { name = mSharedMaterial.name + " (Instance)" };
                    mOwnsMaterial = true;
                }
                return mSharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// This does nothing here, while Unity starts emitting the system's particles.
        /// </summary>
        public void Play() { }
    }

    public class Collider : Component
    {
        [SerializeField] bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 mCenter;
        [SerializeField] Vector3 mSize = Vector3.one;
        public Vector3 center { get { return mCenter; } set { mCenter = value; } }
        public Vector3 size { get { return mSize; } set { mSize = value; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Only enabled box colliders are tested, and the hit carries only the collider. A ray that
        /// starts inside a box hits it at distance zero. Unity tests every collider type, fills in
        /// the point, normal and distance, and doesn't report colliders that the ray starts inside.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float nearest = float.PositiveInfinity;
            foreach (var root in Runner.RootObjects)
            {
                foreach (var box in root.GetComponentsInChildren<BoxCollider>())
                {
                    if (box.enabled && HitBox(box, ray, out float distance) && distance < nearest)
                    {
                        nearest = distance;
                        hitInfo = new RaycastHit { collider = box };
                    }
                }
            }
            return hitInfo.collider != null;
        }

        // The ray in the box's local space keeps its parameter, so the slab test's entry is the
        // world distance along the normalized ray.
        static bool HitBox(BoxCollider box, Ray ray, out float distance)
        {
            Transform t = box.transform;
            Vector3 origin = t.InverseTransformPoint(ray.origin);
            Vector3 direction = t.InverseTransformPoint(ray.origin + ray.direction) - origin;
            Vector3 min = box.center - box.size * 0.5f, max = box.center + box.size * 0.5f;
            float enter = 0f, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(direction[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) { distance = 0f; return false; }
                    continue;
                }
                float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
                enter = Mathf.Max(enter, Mathf.Min(a, b));
                exit = Mathf.Min(exit, Mathf.Max(a, b));
            }
            distance = enter;
            return enter <= exit;
        }
    }
}

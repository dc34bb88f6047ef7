// Stand-in for Unity's Transform and RectTransform: a parent and children in sibling order, local
// pose, world pose computed through the parents, and UI rects computed from the parent's rect.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 mLocalPosition;
        [SerializeField] internal Quaternion mLocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 mLocalScale = Vector3.one;
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        internal void TakeOver(Transform old)
        {
            mLocalPosition = old.mLocalPosition;
            mLocalRotation = old.mLocalRotation;
            mLocalScale = old.mLocalScale;
            mParent = old.mParent;
            mChildren.AddRange(old.mChildren);
            foreach (var child in mChildren) child.mParent = this;
            if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(old)] = this;
        }

        public virtual Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
        public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            for (var t = this; t != null; t = t.mParent)
            {
                point = t.localPosition + t.mLocalRotation * Vector3.Scale(t.mLocalScale, point);
            }
            return point;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (mParent != null) point = mParent.InverseTransformPoint(point);
            point = Quaternion.Inverse(mLocalRotation) * (point - localPosition);
            return new Vector3(point.x / mLocalScale.x, point.y / mLocalScale.y, point.z / mLocalScale.z);
        }

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }
        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (mParent != null) mParent.mChildren.Remove(this);
            mParent = newParent;
            if (mParent != null) mParent.mChildren.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = mParent == null ? Vector3.one : mParent.lossyScale;
                mLocalScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            Runner.OnActivationChanged(gameObject, was);
        }

        public void SetAsLastSibling()
        {
            // A root object keeps its place here, while Unity moves it to the end of the scene's
            // root objects.
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }

        [SerializeField] Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 mPivot = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 mSizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector3 mAnchoredPosition;

        public Vector2 anchorMin { get { return mAnchorMin; } set { mAnchorMin = value; } }
        public Vector2 anchorMax { get { return mAnchorMax; } set { mAnchorMax = value; } }
        public Vector2 pivot { get { return mPivot; } set { mPivot = value; } }
        public Vector2 sizeDelta { get { return mSizeDelta; } set { mSizeDelta = value; } }
        public Vector2 anchoredPosition { get { return mAnchoredPosition; } set { mAnchoredPosition = new Vector3(value.x, value.y, mAnchoredPosition.z); } }
        public Vector3 anchoredPosition3D { get { return mAnchoredPosition; } set { mAnchoredPosition = value; } }

        Rect ParentRect { get { return mParent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

        public Rect rect
        {
            get
            {
                Rect parentRect = ParentRect;
                Vector2 size = Vector2.Scale(parentRect.size, mAnchorMax - mAnchorMin) + mSizeDelta;
                return new Rect(-mPivot.x * size.x, -mPivot.y * size.y, size.x, size.y);
            }
        }

        // The pivot's place in the parent: the anchor point between the anchors, interpolated by the
        // pivot, plus the anchored position.
        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector3(reference.x + mAnchoredPosition.x, reference.y + mAnchoredPosition.y, mAnchoredPosition.z);
            }
            set
            {
                Vector2 reference = AnchorReference();
                mAnchoredPosition = new Vector3(value.x - reference.x, value.y - reference.y, value.z);
            }
        }

        Vector2 AnchorReference()
        {
            Rect parentRect = ParentRect;
            return parentRect.min + Vector2.Scale(parentRect.size, mAnchorMin + Vector2.Scale(mAnchorMax - mAnchorMin, mPivot));
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool fromEnd = edge == Edge.Top || edge == Edge.Right;
            float anchor = fromEnd ? 1f : 0f;
            Vector2 v = mAnchorMin; v[axis] = anchor; mAnchorMin = v;
            v = mAnchorMax; v[axis] = anchor; mAnchorMax = v;
            v = mSizeDelta; v[axis] = size; mSizeDelta = v;
            Vector3 p = mAnchoredPosition;
            p[axis] = fromEnd ? -inset - size * (1f - mPivot[axis]) : inset + size * mPivot[axis];
            mAnchoredPosition = p;
        }

        /// <summary>The rect's corners in world space, as Unity's GetWorldCorners: bottom left first, clockwise.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
